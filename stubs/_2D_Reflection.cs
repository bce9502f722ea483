// Working replacement for the _2D_Reflection Asset Store script: lays out the aim line from the object's position
// along current_dir, bouncing off the play field's side walls until its length is used up.
using System;
using System.Collections.Generic;
using UnityEngine;

public class _2D_Reflection : MonoBehaviour
{
    public Vector3 current_dir;
    public float halfWidth = 5.4f;
    public float length = 20f;

    public void UpdateLine()
    {
        var points = new List<Vector3> { transform.position };
        Vector3 direction = current_dir.normalized;
        for (float left = length; left > 0 && direction != Vector3.zero; direction.x = -direction.x)
        {
            Vector3 from = points[points.Count - 1];
            float wall = direction.x > 0 ? halfWidth : -halfWidth;
            float step = direction.x == 0 ? left : Math.Min(left, (wall - from.x) / direction.x);
            points.Add(from + direction * step);
            left -= step;
        }
        var line = GetComponent<LineRenderer>();
        line.positionCount = points.Count;
        for (int i = 0; i < points.Count; i++)
            line.SetPosition(i, points[i]);
    }
}
