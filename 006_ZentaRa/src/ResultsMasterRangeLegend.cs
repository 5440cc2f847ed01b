/*
 * Builds and toggles a legend of the master ranges. Awake loads the range icon sprites. Start
 * sizes the list's padding from the screen width, then creates one row per range after the first,
 * giving each row an icon, a points label and element sizes. The sprite array is released once the
 * rows are built. ShowMasterRangesLegend shows or hides the list and swaps the open and close
 * buttons.
 */
using System;
using FenroTor.Definitions;
using FenroTor.Values;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResultsMasterRangeLegend : MonoBehaviour
{
    public VerticalLayoutGroup masterRangeLegendList;
    public Button openBtn;
    public Button closeBtn;

    Sprite[] rangesAtlas;

    private int padding;

    void Awake()
    {
        this.rangesAtlas = Resources.LoadAll<Sprite>(ResolutionManager.Instance.AssetsPath + "General/masterRanges");
    }

    void Start()
    {
        InitLayout();
        Init();
    }

    void InitLayout()
    {
        // Padding is 1% of the screen width rounded to an int, so 1080 px gives 11; the left and
        // right padding are 1.5 and 2 times that.
        this.padding = Convert.ToInt32(ResolutionManager.Instance.ScreenSizePx.x * 0.01f);
        this.masterRangeLegendList.padding = new RectOffset(Convert.ToInt32(this.padding * 1.5f), Convert.ToInt32(this.padding * 2.0f), this.padding, this.padding);
        this.masterRangeLegendList.spacing = this.padding;
    }

    void Init()
    {
        GameObject rowPrefab = Resources.Load<GameObject>(FenroTor.Paths.prefabsFolder + "Results/MasterRangeLegendRow");

        MasterRange[] values = (MasterRange[])Enum.GetValues(typeof(MasterRange));

        // The first enum value gets no row, and each later range is labeled from the value before
        // it.
        for (int n = 1; n < values.Length; n++)
        {
            GameObject row = GameObject.Instantiate(rowPrefab, this.masterRangeLegendList.transform) as GameObject;

            for (int k = 0; k < this.rangesAtlas.Length; k++)
            {
                // A sprite is matched when its name equals the range's enum name.
                if (this.rangesAtlas[k].name == values[n].ToString())
                {
                    row.transform.Find("rangeIcon").GetComponent<Image>().sprite = this.rangesAtlas[k];
                }
            }

            // The label is the previous range's value plus one, so 100 becomes "101".
            row.transform.FindChild("rangeLabel").GetComponent<TextMeshProUGUI>().text = ((int)values[n - 1] + 1).ToString();

            LayoutElement[] elements = row.transform.GetComponentsInChildren<LayoutElement>(true);

            for (int m = 0; m < elements.Length; m++)
            {
                if (elements[m].name.Contains("Icon"))
                {
                    elements[m].preferredWidth = padding * 3.0f;
                    elements[m].preferredHeight = padding * 4.5f;
                }
                else if (elements[m].name.Contains("Label"))
                {
                    elements[m].preferredWidth = padding * 12.0f;
                }
            }
        }
        rowPrefab = null;
        this.rangesAtlas = null;
    }

    public void ShowMasterRangesLegend()
    {
        bool visible = this.masterRangeLegendList.gameObject.activeSelf;

        // If the list is visible, it is hidden and the open button is shown; otherwise the reverse
        // happens.
        this.openBtn.gameObject.SetActive(visible);
        this.closeBtn.gameObject.SetActive(!visible);
        this.masterRangeLegendList.gameObject.SetActive(!visible);
    }
}
