/*
 * Draws the path in the editor. Every gizmo pass rebuilds paht_objs from this object's active
 * descendants in hierarchy order, then links consecutive points with lines.
 */
using System.Collections.Generic;
using UnityEngine;

public class WayPoints : MonoBehaviour {
    Transform[] childTransforms;
    public Color rayColor = Color.red;
    public List<Transform> paht_objs = new List<Transform>();

    void OnDrawGizmos()
    {
        Gizmos.color = rayColor;

        childTransforms = GetComponentsInChildren<Transform>();
        paht_objs.Clear();
        foreach (Transform path_obj in childTransforms)
        {
            // GetComponentsInChildren includes the object's own Transform, which is skipped so
            // that it does not become a path point.
            if (path_obj != transform)
            {
                paht_objs.Add(path_obj);
            }
        }

        for (int i = 0; i < paht_objs.Count; i++)
        {
            Vector3 thisVectorPosition = paht_objs[i].position;

            if (i > 0)
            {
                Vector3 previousVectorPosition = paht_objs[i - 1].position;
                Gizmos.DrawLine(previousVectorPosition, thisVectorPosition);
                // Spheres are drawn only from index 1 on, so the first point gets none.
                Gizmos.DrawWireSphere(thisVectorPosition, 0.3f);
            }
        }
    }
}
