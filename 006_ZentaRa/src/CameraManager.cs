/*
 * Sets an orthographic camera's size when it awakes, also in the editor because of
 * ExecuteInEditMode. The size is half the ResolutionManager's ScreenSizePx x value when that
 * singleton exists, otherwise half the screen height.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraManager : MonoBehaviour {

    private Camera camera;

	void Awake () {
        this.camera = this.GetComponent<Camera>();
        this.Init();
	}

    void Start(){
    }

    //Set the Camera according the specified resolution.
    void Init(){
        if( this.camera.orthographic ) {
            if( ResolutionManager.Instance != null ) {
                this.camera.orthographicSize = ResolutionManager.Instance.ScreenSizePx.x * 0.5f;

            } else {
                this.camera.orthographicSize = Screen.height * 0.5f;
            }
        }
    }
}
