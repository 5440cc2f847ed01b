/*
 * Extension helpers for UI: one shows or hides a TextMeshPro label by setting only its alpha to 1
 * or 0, keeping its RGB. The other loads a sprite from Resources and assigns it, only logging and
 * leaving the current sprite when the path has none.
 */
using UnityEngine;
using TMPro;
using ZentaRa;
using UnityEngine.UI;

namespace GameUtils
{
    public static class MyExtensions
    {
        public static void setActiveTK2D(this TextMeshProUGUI text , bool active)
        {
            Color colorAux = text.color;
            if (active == true)
            {
                colorAux.a = 1;
                text.color = colorAux;
            }
            else
            {
                colorAux.a = 0;
                text.color = colorAux;
            }
        }

        public static void SetSprite(this Image image, string path)
        {
            var spriteAux = Resources.Load<Sprite>(path);

            if (spriteAux)
            {
                image.sprite = spriteAux;
            }
            else
            {
                ZentaRa.Debug.Log("Sprite not found " + path, image);
            }
        }
    }
}
