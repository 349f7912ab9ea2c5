/*
 * Scrolls the arrow material's texture up one unit per second of physics time and resets it to
 * zero once it passes 1; every renderer sharing that material scrolls with it.
 */
using UnityEngine;

public class MaterialMove : MonoBehaviour
{
    public Material arrow;

    void Start()
    {
        arrow.mainTextureOffset = new Vector2(0, 0);
    }

    void FixedUpdate () {
        if (arrow.mainTextureOffset.y > 1f)
        {
            arrow.mainTextureOffset = new Vector2(0, 0);
        }
        else
        {
            arrow.mainTextureOffset = new Vector2(0, arrow.mainTextureOffset.y + Time.fixedDeltaTime);
        }
    }
}
