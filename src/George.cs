/*
 * Swaps the first two skin elements' sprites for the first two skins.
 */
using UnityEngine;

public class George : MonoBehaviour
{
    public SpriteRenderer[] skinsElements;

    public Sprite[] skins;

    public void BadSkin()
    {
        skinsElements[0].sprite = skins[0];
        skinsElements[1].sprite = skins[1];
    }
}
