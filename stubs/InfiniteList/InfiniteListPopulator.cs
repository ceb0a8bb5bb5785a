// Stand-in for the InfiniteListPopulator list add-on for NGUI: fills a grid with one row per data
// item (a copy of itemPrefab whose first label shows the item), lays it out and scrolls the list
// back to its start. Every row is made at once; rows are not recycled while scrolling.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InfiniteListPopulator : MonoBehaviour
{
    /// <summary>A row; its first UILabel (on it or below it) shows the data item.</summary>
    public GameObject itemPrefab;

    /// <summary>The rows' parent, which lays them out (the add-on's is a UITable).</summary>
    public UIGrid table;

    public UIScrollView draggablePanel;

    ArrayList dataList = new ArrayList();
    readonly List<GameObject> rows = new List<GameObject>();

    /// <summary>Shows the data, one row an item, from startIndex on. Section headers are not made.</summary>
    public void InitTableView(ArrayList inDataList, List<int> inSectionsIndices, int inStartIndex = 0)
    {
        dataList = inDataList ?? new ArrayList();

        foreach (GameObject row in rows)
        {
            if (row == null) continue;
            row.transform.parent = null;
            Destroy(row);
        }
        rows.Clear();

        GameObject parent = table != null ? table.gameObject : gameObject;
        for (int i = Mathf.Max(0, inStartIndex); i < dataList.Count; i++)
        {
            GameObject row = NGUITools.AddChild(parent, itemPrefab);
            row.name = "Item " + i;
            UILabel label = row.GetComponentInChildren<UILabel>();
            if (label != null) label.text = dataList[i] == null ? "" : dataList[i].ToString();
            rows.Add(row);
        }

        if (table != null) table.Reposition();
        if (draggablePanel != null) draggablePanel.ResetPosition();
    }
}
