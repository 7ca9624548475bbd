/*
 * Draws the outline of this object's BoxCollider2D every frame with a LineRenderer spawned from a
 * prefab and parented to the object.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class DrawBoxCollider2D : MonoBehaviour
{
    [SerializeField] private GameObject linePrefab;
    LineRenderer lineRenderer;
    BoxCollider2D boxCollider2D;

    void Start()
    {
        //Instantiate and set the lineRenderer variable
        lineRenderer = (Instantiate(linePrefab)).GetComponent<LineRenderer>();
        //Make LineRenderer a child of this object
        lineRenderer.transform.SetParent(transform);
        lineRenderer.transform.localPosition = Vector3.zero;

        //Cache boxCollider2D
        boxCollider2D = GetComponent<BoxCollider2D>();
    }

    void Update()
    {
        HighlightBox();
    }

    void HighlightBox()
    {
        Vector3[] points = new Vector3[4];
        
        // Corners are built in local space from the collider size, centered on the local origin,
        // and TransformPoint applies position, rotation and scale; e.g. size (2, 1) gives local
        // corners (±1, ±0.5).
        points[0] = transform.TransformPoint(new Vector3(boxCollider2D.size.x / 2, boxCollider2D.size.y / 2, 0));
        points[1] = transform.TransformPoint(new Vector3(-boxCollider2D.size.x / 2, boxCollider2D.size.y / 2, 0));
        points[2] = transform.TransformPoint(new Vector3(-boxCollider2D.size.x / 2, -boxCollider2D.size.y / 2, 0));
        points[3] = transform.TransformPoint(new Vector3(boxCollider2D.size.x / 2, -boxCollider2D.size.y / 2, 0));
        // Points run top-right, top-left, bottom-left, bottom-right, so consecutive points trace
        // the rectangle's edges.
        lineRenderer.SetPositions(points);
    }
}
