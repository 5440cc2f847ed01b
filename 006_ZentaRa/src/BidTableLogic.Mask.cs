using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using ZentaRa.Model;
using ZentaRa.Utilities;

// The half of BidTableLogic that marks the labels and fits the table masks around them.
public partial class BidTableLogic
{
    /// <summary>
    /// Marks the dealer and the vulnerable pairs on the labels, then shrinks each corner mask so
    /// the four labels stay uncovered, as Table.InitTableMask does without a declarer seat.
    /// UpdateTableMask puts masks and labels back before calling it again.
    /// </summary>
    private void InitTableMask()
    {
        MarkDealer();
        MarkVulnerability(BidManagerRefs.bidManager.bidding.Vulnerability);

        Dictionary<Position, Vector2> maskSizes = new Dictionary<Position, Vector2>();
        Position labelPosition;
        Vector3 localPos;
        float xPerc, yPerc;

        foreach (TextMeshProUGUI label in positionLabels)
        {
            label.ForceMeshUpdate();
            labelPosition = Utils.stringToPosition(label.name.Substring(label.name.Length - 1, 1));

            foreach (RectTransform maskHolder in tableMaskHolder)
            {
                if (maskHolder.name.EndsWith(labelPosition.ToString()))
                {
                    // The label's outer corner as a share of the mask parent's size, plus a 1.3
                    // margin.
                    localPos = maskHolder.transform.parent.InverseTransformPoint(label.transform.TransformPoint(label.bounds.center + label.bounds.extents));
                    xPerc = localPos.x / maskHolder.transform.parent.GetComponent<RectTransform>().rect.width;
                    yPerc = localPos.y / maskHolder.transform.parent.GetComponent<RectTransform>().rect.height;
                    maskSizes.Add(labelPosition, new Vector2(Math.Abs(xPerc) * 1.3f, Math.Abs(yPerc) * 1.3f));

                    // Each label is nudged by half its height, down for E and S, up for W and N.
                    RectTransform labelRt = label.GetComponent<RectTransform>();
                    if (labelPosition == Position.E || labelPosition == Position.S)
                        labelRt.anchoredPosition = new Vector2(labelRt.anchoredPosition.x, labelRt.anchoredPosition.y - label.bounds.extents.y);
                    else
                        labelRt.anchoredPosition = new Vector2(labelRt.anchoredPosition.x, labelRt.anchoredPosition.y + label.bounds.extents.y);
                }
            }
        }

        Position pos;
        foreach (RectTransform maskHolder in tableMaskHolder)
        {
            // Corner masks are named by two seats ("WN"); each shrinks by the gaps of both.
            pos = Utils.stringToPosition(maskHolder.name.Substring(0, 1));
            if (maskHolder.name == "WN")
            {
                maskHolder.anchorMax = new Vector2(maskHolder.anchorMax.x - maskSizes[Utils.nextPlayer(pos)].x, maskHolder.anchorMax.y);
                maskHolder.anchorMin = new Vector2(maskHolder.anchorMin.x, maskHolder.anchorMin.y + maskSizes[pos].y);
            }
            else if (maskHolder.name == "NE")
            {
                maskHolder.anchorMin = new Vector2(maskHolder.anchorMin.x + maskSizes[pos].x, maskHolder.anchorMin.y + maskSizes[Utils.nextPlayer(pos)].y);
            }
            else if (maskHolder.name == "ES")
            {
                maskHolder.anchorMax = new Vector2(maskHolder.anchorMax.x, maskHolder.anchorMax.y - maskSizes[pos].y);
                maskHolder.anchorMin = new Vector2(maskHolder.anchorMin.x + maskSizes[Utils.nextPlayer(pos)].x, maskHolder.anchorMin.y);
            }
            else if (maskHolder.name == "SW")
            {
                maskHolder.anchorMax = new Vector2(maskHolder.anchorMax.x - maskSizes[pos].x, maskHolder.anchorMax.y - maskSizes[Utils.nextPlayer(pos)].y);
            }
        }
    }
}
