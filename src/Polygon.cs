/*
 * Holds an ordered list of 2D vertices and tests whether a point lies inside the closed outline
 * they form, with the last vertex joined back to the first.
 */
using UnityEngine;
using System.Collections.Generic;

public class Polygon
{
    public List<Vector2> vertices;
    public Polygon() {
        vertices = new List<Vector2>();
    }

    public void AddVertex(Vector2 vertex) {
        vertices.Add(vertex);
    }

    // http://stackoverflow.com/questions/11716268/point-in-polygon-algorithm
    public bool PointInside(Vector2 point) {
        // j trails i by one, starting at the last vertex, so the first edge checked is the closing
        // edge from last to first.
        int j = vertices.Count - 1;
        bool inside = false;
        for (int i = 0; i < vertices.Count; i++) {
            // Even-odd ray cast toward +x. The half-open y test skips horizontal edges, which
            // avoids dividing by zero. For the unit square and the point (0.5, 0.5), only the edge
            // at x=1 lies to the right, so there is one toggle and the point is inside.
            if ((vertices[i].y <= point.y && point.y < vertices[j].y) ||
                (vertices[j].y <= point.y && point.y < vertices[i].y)) {
                if (point.x < (vertices[j].x - vertices[i].x) * (point.y - vertices[i].y) / (vertices[j].y - vertices[i].y) + vertices[i].x) {
                    inside = !inside;
                }
            }
            j = i;
        }
        return inside;
    }
}
