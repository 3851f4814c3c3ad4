/*
 * Maps points from a canvas coordinate range into a target region and emits GL vertices for lines,
 * rectangles and diamonds. Callers set canvasMin and canvasMax before drawing. Point normalizes
 * each point to 0..1 within the canvas and scales it into min..max. The base class then converts
 * that position from screen to world space just past the main camera's near plane, while
 * DrawArea3D transforms it by its matrix instead. The draw methods only emit color and vertices.
 */
using UnityEngine;

public class DrawArea
{
    // Draw area properties
    public Vector3 min;
    public Vector3 max;
    public Vector3 canvasMin;
    public Vector3 canvasMax;

    public DrawArea(Vector3 min, Vector3 max)
    {
        this.min = min;
        this.max = max;
    }

    public virtual Vector3 Point(Vector3 p)
    {
        Camera c = Camera.main;

        Vector3 n = new Vector3((p.x - canvasMin.x) / (canvasMax.x - canvasMin.x), (p.y - canvasMin.y) / (canvasMax.y - canvasMin.y), 0);

        // Example: canvas x 0..10 and point x 5 give 0.5, and with min.x 0 and max.x 200 the
        // screen x is 100; the 1.1 factor keeps the point in front of the near plane.
        return c.ScreenToWorldPoint(Vector3.Scale(n, (max - min)) + min + Vector3.forward * Camera.main.nearClipPlane * 1.1f);
    }

    public void DrawLine(Vector3 a, Vector3 b, Color c)
    {
        GL.Color(c);
        GL.Vertex(Point(a));
        GL.Vertex(Point(b));
    }


    public void DrawRect(Vector3 a, Vector3 b, Color c)
    {
        GL.Color(c);
        GL.Vertex(Point(new Vector3(a.x, a.y)));
        GL.Vertex(Point(new Vector3(a.x, b.y)));
        GL.Vertex(Point(new Vector3(b.x, b.y)));
        GL.Vertex(Point(new Vector3(b.x, a.y)));
    }

    public void DrawDiamond(Vector3 a, Vector3 b, Color c)
    {
        GL.Color(c);
        GL.Vertex(Point(new Vector3(a.x, (a.y + b.y) / 2)));
        GL.Vertex(Point(new Vector3((a.x + b.x) / 2, b.y)));
        GL.Vertex(Point(new Vector3(b.x, (a.y + b.y) / 2)));
        GL.Vertex(Point(new Vector3((a.x + b.x) / 2, a.y)));
    }
}

public class DrawArea3D : DrawArea
{
    public Matrix4x4 matrix;

    public DrawArea3D(Vector3 min, Vector3 max, Matrix4x4 matrix)
        : base(min, max)
    {
        this.matrix = matrix;
    }

    public override Vector3 Point(Vector3 p)
    {
        Vector3 n = new Vector3((p.x - canvasMin.x) / (canvasMax.x - canvasMin.x), (p.y - canvasMin.y) / (canvasMax.y - canvasMin.y), 0);
        return matrix.MultiplyPoint3x4(Vector3.Scale(n, (max - min)) + min);
    }
}
