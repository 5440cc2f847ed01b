/*
 * Draws an animated line chart inside a RectTransform by tweening each segment of a point list and
 * passing the lines to LinesGR. Start caches the holder's corners, and InitWithMaxMin sets the
 * vertical range and the axis labels. DrawValues then maps each point through ScoreToPoint, so
 * both the corners and the range must be set before drawing.
 */
using System;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class LinechartController : MonoBehaviour
{
    public LinesGR lineDrawer;
    public RectTransform linechartHolder;

    public TextMeshProUGUI maxPointsLabel;
    public TextMeshProUGUI mediumPointsLabel;
    public TextMeshProUGUI minPointsLabel;

    /// <summary>
    /// Holds the bottom-left, top-left, top-right and bottom-right corners in the holder's own
    /// local space. It is filled in Start, so ScoreToPoint needs Start to have run first.
    /// </summary>
    private Vector3[] worldCorners;

    private int minPoints = 1000;
    private int maxPoints = 2000;

    private void Start()
    {
        SetSize();
    }

    private void SetSize()
    {
        worldCorners = new Vector3[4];
        linechartHolder.GetWorldCorners(worldCorners);
        worldCorners[0] = linechartHolder.InverseTransformPoint(worldCorners[0]);
        worldCorners[1] = linechartHolder.InverseTransformPoint(worldCorners[1]);
        worldCorners[2] = linechartHolder.InverseTransformPoint(worldCorners[2]);
        worldCorners[3] = linechartHolder.InverseTransformPoint(worldCorners[3]);
    }

    public void InitWithMaxMin(int max, int min)
    {
        lineDrawer.Init();

        maxPoints = max;
        minPoints = min;

        maxPointsLabel.text = max.ToString();
        // Shows the midpoint of the range: min 1000 and max 2000 give 1500.
        mediumPointsLabel.text = ((min + max) * 0.5f).ToString();
        minPointsLabel.text = min.ToString();
    }

    public void DrawValues(Vector2[] _points)
    {
        Sequence _sequence = DOTween.Sequence();
        for (int i = 0; i < _points.Length - 1; i++)
        {
            Vector2 _startPoint = _points[i];
            Vector2 _endPoint = _startPoint;
            int index = i;

            // Each tween moves a copy of the start point toward the next point over (next y minus
            // start y) times 3 seconds, adding a line from the start to the current position on
            // each update. For example, a y spread of 0.25 takes 0.75 seconds.
            _sequence.Append(DOTween.To(() => _endPoint, x => _endPoint = x, _points[i + 1], (_points[i + 1].y - _startPoint.y) * 3)
                    .OnUpdate(() => { lineDrawer.AddLine(ScoreToPoint(Convert.ToInt32(_startPoint.x), _startPoint.y), ScoreToPoint(Convert.ToInt32(_endPoint.x), _endPoint.y)); })
                    .OnComplete(() =>
                    {
                        // Replaces the partial lines with every finished segment, from point 0 up
                        // to point index+1.
                        lineDrawer.ResetMesh();
                        for (int j = index, k = 0; k < (j + 1); k++)
                        {
                            lineDrawer.AddLine(ScoreToPoint(Convert.ToInt32(_points[k].x), _points[k].y), ScoreToPoint(Convert.ToInt32(_points[k + 1].x), _points[k + 1].y));
                        }
                    }));
        }
        _sequence.Play();
    }

    private Vector3 ScoreToPoint(int _score, float _period)
    {
        Vector3 pos = Vector3.zero;

        // Point x is the value here: with a range of 1000 to 2000 and a holder 200 high, 1500
        // gives y 100 from the local origin. Point y is a fraction that scales the width.
        pos.y = (_score - minPoints) * (worldCorners[1].y - worldCorners[0].y) / (maxPoints - minPoints);

        pos.x = (worldCorners[3].x - worldCorners[0].x) * _period;

        return linechartHolder.TransformPoint(pos);
    }

    public void UpdateColor()
    {
        lineDrawer.UpdateColor();
        lineDrawer.Draw();
    }
}
