using UnityEngine;

public class SpriteSorter : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;

    public int originalSortValue;

    private int allyOverlapCount;
	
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

            // Only the first overlap saves the order; a later one would save the raised order.
            if (allyOverlapCount++ == 0)
            {
                originalSortValue = spriteRenderer.sortingOrder;
            }
            spriteRenderer.sortingOrder = otherRenderer.sortingOrder + 1;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Ally")
        {
            allyOverlapCount--;
            spriteRenderer.sortingOrder = this.originalSortValue;
        }
    }
}
