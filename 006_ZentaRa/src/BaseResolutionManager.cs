/*
 * Swaps a component's sprites for a screen-density folder. In play mode Awake reads the folder
 * from ResolutionManager.Instance.AssetsPath and calls the subclass LoadSprites, while in edit
 * mode Update loads from the fixed 1Dp folder when the enabled box is ticked and calls
 * UnloadSprites when it is cleared.
 */
using ZentaRa;
using UnityEngine;

[ExecuteInEditMode]
public abstract class BaseResolutionManager : MonoBehaviour
{

    #region constants
    private const string tracePrefix = "[BASE RES. MANAGER] ";
    #endregion

    #region editor properties
    public bool enabled = false;
    #endregion

    /// <summary>
    /// Starts false, so ticking enabled is the first change Update sees and triggers a load.
    /// </summary>
    private bool lastEnabledState;

    protected string assetsPath = string.Empty;

    protected void Awake()
    {
        if (Application.isPlaying)
        {
            assetsPath = ResolutionManager.Instance.AssetsPath;
            LoadSprites();
        }
    }

    protected void Update()
    {
        if (Application.isPlaying)
        {
            return;
        }

        if (enabled != lastEnabledState)
        {
            lastEnabledState = enabled;
            if (enabled)
            {
				assetsPath = "Sprites/1Dp/";

                LoadSprites();
            }
            else
            {
                UnloadSprites();
            }
        }
    }

    protected abstract void LoadSprites();

    protected abstract void UnloadSprites();
}
