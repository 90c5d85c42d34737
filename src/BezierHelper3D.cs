/*
 * Redraws a BezierIntepolation3D curve through a LineRenderer every frame, using the positions of
 * the first four objects in p as control points.
 */
using UnityEngine;

public class BezierHelper3D : MonoBehaviour
{
    public GameObject[] p;
    public LineRenderer BezierRenderer;

    public int PointsCount = 100;

    private BezierIntepolation3D bezier;

    private int currentPointsCount = -1;

    public void Awake()
    {
        BezierRenderer.SetVertexCount(PointsCount);
    }

    public void Update()
    {
        RecalculateBezier();
        // The vertex count is resized before positions are written, so SetPosition indices stay in
        // range after PointsCount changes.
        UpdatePointsCount();
        UpdateLineRenderer();
    }

    private void RecalculateBezier()
    {
        bezier = new BezierIntepolation3D(p[0].transform.position, p[1].transform.position, p[2].transform.position, p[3].transform.position);
    }

    private void UpdateLineRenderer()
    {
        for (int j = 0; j < PointsCount; j++)
        {
            // j/(PointsCount-1) spans 0 to 1 inclusive: with 100 points, t runs 0, 1/99, …, 1, so
            // both ends are drawn.
            BezierRenderer.SetPosition(j, bezier.GetValue(j / (PointsCount - 1.0f)));
        }

    }

    private void UpdatePointsCount()
    {
        if (currentPointsCount == PointsCount)
        {
            return;
        }

        BezierRenderer.SetVertexCount(PointsCount);
        currentPointsCount = PointsCount;
    }
}
