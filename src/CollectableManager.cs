using UnityEngine;

/// <summary>
/// Base of the pickups (gems, powers, repair materials): id indexes the slot's saved flags, and
/// displaySprite shows or hides the pickup's sprites.
/// </summary>
public class CollectableManager : MonoBehaviour
{
    public int id;

    private SpriteRenderer[] sprites;

    protected void Start()
    {
        // Inactive children are included, so a sprite hidden in the scene can still be shown.
        sprites = GetComponentsInChildren<SpriteRenderer>(true);
    }

    public void displaySprite(bool display)
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].enabled = display;
        }
    }
}
