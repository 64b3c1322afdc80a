using UnityEngine;

public class SpriteSorter : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;

    public int originalSortValue;
	
    /// <summary>
    /// Draws this sprite one order above the overlapping ally, then restores the saved order on
    /// exit. Allies need a SpriteRenderer on themselves or a child.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Ally")
        {
            // search for ally sprite
            SpriteRenderer otherRenderer = other.GetComponentInChildren<SpriteRenderer>();

            originalSortValue = spriteRenderer.sortingOrder;
            spriteRenderer.sortingOrder = otherRenderer.sortingOrder + 1;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Ally")
        {
            spriteRenderer.sortingOrder = this.originalSortValue;
        }
    }
}
