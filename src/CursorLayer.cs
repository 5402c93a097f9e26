/*
 * Each frame, moves the cursor transform to where the mouse ray meets the horizontal plane at this
 * object's height.
 */
using UnityEngine;

public class CursorLayer : MonoBehaviour {

    public Transform cursor;

    void Start() {
        cursor.position = transform.position;
    }

    void Update() {
        cursor.position = GetPlaneIntersection();
    }

    public Vector3 GetRaycastIntersection() {
        var cursorLayer = LayerMask.NameToLayer("cursor");
        var layerMask = 1 << cursorLayer;
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000f, layerMask))
        {
            if (hit.transform.gameObject == this.gameObject)
            {
                return hit.point;
            }
        }

        return transform.position;
    }

    public Vector3 GetPlaneIntersection() {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        var diff = ray.origin.y - transform.position.y ;
        // Scales the ray direction so its Y is 1; a horizontal ray gives infinite or NaN
        // components.
        var scale = ray.direction / ray.direction.y;
        // Example: origin (0,10,0), direction (0,-1,1) and plane at Y 0 give diff 10 and
        // intersection (0,0,10).
        var intersection = ray.origin - scale * diff;

        return intersection;
    }
}
