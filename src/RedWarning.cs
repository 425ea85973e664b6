/*
 * Stretches this object's sprite to fill the main camera's orthographic view, using the screen's
 * aspect ratio.
 */
using UnityEngine;

public class RedWarning : MonoBehaviour
{
    void Start()
    {
        ResizeSpriteToScreen();
    }
    void ResizeSpriteToScreen()
    {
        var sr = GetComponent<SpriteRenderer>();

        // Without a SpriteRenderer the scale is left unchanged.
        if (sr == null) return;

        transform.localScale = new Vector3(1, 1, 1);

        var width = sr.sprite.bounds.size.x;
        var height = sr.sprite.bounds.size.y;

        var worldScreenHeight = Camera.main.orthographicSize * 2.0;
        // For example, orthographic size 5 gives 10 units of height, and a 1920×1080 screen gives
        // 10 / 1080 × 1920 ≈ 17.8 units of width.
        var worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        transform.localScale = new Vector3((float)worldScreenWidth / width, (float)worldScreenHeight / height, 1f);
    }
}
