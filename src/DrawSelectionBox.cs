/*
 * Draws a selection rectangle around this object with a LineRenderer spawned from a prefab, shown
 * only while enable is true. The corners come from the SpriteRenderer size for tiled sprites, from
 * the local scale otherwise, or from four custom offsets when overridePositions is set. They are
 * recomputed every frame in world space from the object's position and take no account of
 * rotation.
 */
using UnityEngine;

public class DrawSelectionBox : MonoBehaviour
{
    [SerializeField] private GameObject linePrefab;
    LineRenderer lineRenderer;
    BoxCollider2D boxCollider2D;
    public bool overridePositions;
    public Vector3[] customPositions;
    public bool enable = false;

    void Start()
    {
        //Instantiate and set the lineRenderer variable
        lineRenderer = (Instantiate(linePrefab)).GetComponent<LineRenderer>();
        //Make LineRenderer a child of this object
        lineRenderer.transform.SetParent(transform);
        lineRenderer.transform.localPosition = Vector3.zero;
    }

    void Update()
    {
        // When disabled the renderer is hidden rather than destroyed, so setting enable again
        // shows it on the next frame.
        if(enable == true){
            HighlightBox();
        }else{
            lineRenderer.enabled = false;
        }
    }

    void HighlightBox()
    {
        lineRenderer.enabled = true;

        Vector2 pos = transform.position;

        if(!overridePositions){
            // For tiled sprites the world size is the sprite's drawn size times local scale, e.g.
            // size (4, 1) with scale (2, 2) gives an 8 by 2 box.
            if(GetComponent<SpriteRenderer>().drawMode == SpriteDrawMode.Tiled){
                Vector2 size = new Vector2(GetComponent<SpriteRenderer>().size.x * transform.localScale.x, GetComponent<SpriteRenderer>().size.y * transform.localScale.y);
                Vector3[] points = {
                    new Vector3(pos.x + size.x / 2, pos.y + size.y / 2, 0),
                    new Vector3(pos.x - size.x / 2, pos.y + size.y / 2, 0),
                    new Vector3(pos.x - size.x / 2, pos.y - size.y / 2, 0),
                    new Vector3(pos.x + size.x / 2, pos.y - size.y / 2, 0)
                    };
                lineRenderer.SetPositions(points);
            }else{
                // Otherwise the local scale itself serves as the world size, e.g. scale (3, 2) at
                // position (0, 0) gives corners (±1.5, ±1).
                Vector3[] points = {
                    new Vector3(pos.x + transform.localScale.x / 2, pos.y + transform.localScale.y / 2, 0),
                    new Vector3(pos.x - transform.localScale.x / 2, pos.y + transform.localScale.y / 2, 0),
                    new Vector3(pos.x - transform.localScale.x / 2, pos.y - transform.localScale.y / 2, 0),
                    new Vector3(pos.x + transform.localScale.x / 2, pos.y - transform.localScale.y / 2, 0)
                    };

                lineRenderer.SetPositions(points);
            }
        }else{
            // customPositions holds offsets from the object's position and must have at least four
            // entries.
            Vector3[] points = {
                    new Vector3(pos.x + customPositions[0].x, pos.y + customPositions[0].y, 0),
                    new Vector3(pos.x + customPositions[1].x, pos.y + customPositions[1].y, 0),
                    new Vector3(pos.x + customPositions[2].x, pos.y + customPositions[2].y, 0),
                    new Vector3(pos.x + customPositions[3].x, pos.y + customPositions[3].y, 0)
                    };
                lineRenderer.SetPositions(points);
        }
    }
}
