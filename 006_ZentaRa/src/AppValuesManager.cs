using UnityEngine;

/// <summary>
/// Sizes shared by the screens, worked out once from the screen at the splash: a normal button is
/// a fixed share of the screen's height.
/// </summary>
public class AppValuesManager : ZentaRa.Singleton<AppValuesManager>
{
    private const float normalButtonShare = 0.08f;

    // The splash's reference objects, no longer needed once the values are set.
    public GameObject refsHolder;

    public float NormalButtonHeight { get; private set; }

    public void Init()
    {
        NormalButtonHeight = ResolutionManager.Instance.ScreenSizePx.x * normalButtonShare;
    }

    public void DeleteRefs()
    {
        Destroy(refsHolder);
    }
}
