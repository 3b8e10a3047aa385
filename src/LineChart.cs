using UnityEngine;
using System.Collections.Generic;

// Line chart: one DrawLine child per line index, all at the chart's origin so they share its space.
public class LineChart : MonoBehaviour
{
    public Material lineMaterial;

    private Dictionary<int, DrawLine> lines = new Dictionary<int, DrawLine>();

    public void CreateLine(int line, Vector2[] points)
    {
        DrawLine drawLine = GetLine(line);
        drawLine.Reset();
        drawLine.CreatePolygon(points);
    }

    // Made on first use, so a line's space can be asked for before anything is drawn in it.
    public Transform GetDrawLine(int line)
    {
        return GetLine(line).transform;
    }

    public void Reset()
    {
        foreach (DrawLine drawLine in lines.Values)
        {
            drawLine.Reset();
        }
    }

    private DrawLine GetLine(int line)
    {
        DrawLine drawLine;
        if (!lines.TryGetValue(line, out drawLine))
        {
            GameObject go = new GameObject("DrawLine" + line);
            go.transform.parent = transform;
            go.layer = gameObject.layer;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            drawLine = go.AddComponent<DrawLine>();
            drawLine.material = lineMaterial;
            lines.Add(line, drawLine);
        }
        return drawLine;
    }
}
