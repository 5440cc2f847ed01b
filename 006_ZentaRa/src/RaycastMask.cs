/*
 * Lets a UI Image accept raycasts only where its sprite pixel is not fully transparent.
 * IsRaycastLocationValid moves the screen point to the rect's bottom-left origin, maps it onto the
 * sprite's region of the texture, and then tests that pixel's alpha.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform), typeof(Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter {

	private Image _image;
	private Sprite _sprite;

	private void Start () {
		_image = GetComponent<Image>();
	}

public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
    _sprite = _image.sprite;

    // Normalize the raycast location per the canvas size and canvas scaler.
    RectTransform t = (RectTransform)transform;
    Vector2 localPos;



    RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, sp, eventCamera, out localPos);
    // Adding pivot times size moves the origin from the pivot to the bottom-left corner: width
    // 200, pivot x 0.5 and local x -50 give 50.
    Vector2 raycast = new Vector2(localPos.x + t.pivot.x * t.rect.width, localPos.y + t.pivot.y * t.rect.height); 

    // Get the cropped area of the sprite.
    Rect r = _sprite.textureRect;
    Rect q = t.rect;
    int x = 0, y = 0;
    switch (_image.type) {
        case Image.Type.Sliced:
            Vector4 b = _sprite.border;
            // Border pixels map one to one and the middle stretches. With 10-pixel side borders,
            // rect width 200 and sprite width 50 at x 0, raycast.x 105 reads floor(10 + 95/180*30)
            // = 25.
            if      (raycast.x < b.x               ) x = Mathf.FloorToInt( r.x + raycast.x                                       );
            else if (raycast.x > q.width - b.z     ) x = Mathf.FloorToInt( r.x + r.width - (q.width - raycast.x)                 );
            else                                     x = Mathf.FloorToInt( r.x + b.x + (raycast.x - b.x) / (q.width - b.x - b.z) * (r.width - b.x - b.z) );
            if      (raycast.y < b.y               ) y = Mathf.FloorToInt( r.y + raycast.y                                       );
            else if (raycast.y > q.height - b.w    ) y = Mathf.FloorToInt( r.y + r.height - (q.height - raycast.y)               );
            else                                     y = Mathf.FloorToInt( r.y + b.y + (raycast.y - b.y) / (q.height - b.y - b.w) * (r.height - b.y - b.w) );
            break;
        default:
            x = Mathf.FloorToInt( r.x + r.width  * raycast.x / q.width  );
            y = Mathf.FloorToInt( r.y + r.height * raycast.y / q.height );
            break;
    }
    try {
        Color c = _sprite.texture.GetPixel(x, y);

        return c.a > 0;
    } catch (UnityException) {
        ZentaRa.Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
        Destroy(this);
        return false;
    }
    }



}
