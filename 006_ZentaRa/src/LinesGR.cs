using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenroTor.Values;

/// <summary>
/// UI graphic of the master stats line chart: the segments it draws, in its own local space, in
/// the user's app colour.
/// </summary>
public class LinesGR : MaskableGraphic
{
    private List<Vector2[]> lines = new List<Vector2[]>();

    public void Init()
    {
        ResetMesh();
        UpdateColor();
    }

    /// <summary>
    /// Adds the segment between two world points and draws it.
    /// </summary>
    public void AddLine(Vector2 _from, Vector2 _to)
    {
        lines.Add(new Vector2[] { transform.InverseTransformPoint(_from), transform.InverseTransformPoint(_to) });
        Draw();
    }

    public void ResetMesh()
    {
        lines.Clear();
        Draw();
    }

    public void UpdateColor()
    {
        color = Colors.appColors[DataStorage.gameSettings.AppColor];
    }

    public void Draw()
    {
        SetVerticesDirty();
    }
}
