/*
 * Spins its object by -1 degree about z each frame, so its speed follows the frame rate.
 */
using UnityEngine;

public class LoadingAnimation : MonoBehaviour
{
    private void Update()
    {
        transform.Rotate(new Vector3(0, 0, -1f));
    }
}
