using UnityEngine;

public class SpriteDepthFixer : MonoBehaviour
{
    public SpriteRenderer targetSpriteRenderer;
    private int baseSortingDepth = 0;
    /// <summary>
    /// Starts as NaN, which no z equals, so the order is computed on the first Update wherever the sprite is.
    /// </summary>
    private float cachedZ = float.NaN;

	void Start ()
    {
        if (!targetSpriteRenderer)
        {
            targetSpriteRenderer = GetComponent<SpriteRenderer>();
        }
        if (!targetSpriteRenderer)
        {
            this.enabled = false;
            return;
        }
        baseSortingDepth = targetSpriteRenderer.sortingOrder;
    }
	
	void Update ()
    {
        // note the depth sorting is related to an arbitrary value between 0.0 and 10.0, that is used for depth in this gui editor.
        if (cachedZ != transform.position.z)
        {
            cachedZ = transform.position.z;
            // A lower z gives a higher order: z 0 gives base+2500 and z 2 gives base+2300. Each
            // 0.01 of z is one step.
            targetSpriteRenderer.sortingOrder = (baseSortingDepth + Mathf.FloorToInt((transform.position.z * -1f + 10f) * 100) + 1500);
        }
    }
}
