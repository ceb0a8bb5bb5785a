/*
 * Draws a bar chart. Init finds the largest value and spreads the bars evenly across this object's
 * own widget. CreateBar spawns one bar prefab per entry and passes it that maximum for scaling,
 * plus a start delay that grows with the index.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonStaticsGroup : MonoBehaviour
{
    public class ItemInfo
    {
        public string name;
        public int nameIdx;
        public int data;
    }

    public UILabel caption;
    public GameObject barPrefab;

    public List<ItemInfo> datas = new List<ItemInfo>();
    public float delay = 0.3f;

    private float startX, startY;
    private float intervalX;
    private int maxData;

    public void Init(List<ItemInfo> sourceData, string str)
    {
        this.datas = sourceData;
        // An empty list is stored but no caption or bars are made; the same happens when there is
        // no UIWidget.
        if (sourceData.Count == 0)
            return;

        UIWidget parentWidget = this.GetComponent<UIWidget>();
        if (parentWidget == null)
            return;
        UIWidget barWidget = this.barPrefab.GetComponent<UIWidget>();

        this.caption.text = str;

        // maxData stays 0 if no entry is above 0.
        maxData = 0;
        foreach (ItemInfo info in sourceData)
        {
            if (info.data > maxData)
                maxData = info.data;
        }
        float w = parentWidget.width;
        float h = parentWidget.height;

        // Each bar is centred in its own slot; with width 300 and 3 entries, bars sit at -100, 0
        // and 100 from the centre.
        this.intervalX = w / sourceData.Count;
        this.startX = -w * 0.5f + this.intervalX * 0.5f;
        // Bars sit along the bottom edge, raised by half the bar prefab's height.
        this.startY = -h * 0.5f + barWidget.height / 2;
        for (int i = 0; i < this.datas.Count; i++)
        {
            ItemInfo info = this.datas[i];
            CreateBar(info, i);
        }
    }

    private GameObject CreateBar(ItemInfo data, int idx)
    {
        GameObject go = GameObject.Instantiate(this.barPrefab) as GameObject;
        // With the default delay of 0.3, the third bar (idx 2) starts after 0.6 seconds.
        go.GetComponent<StaticsBarItem>().Init(data.name, data.data, this.maxData, idx * this.delay, true);
        go.transform.parent = this.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.localPosition = new Vector3(this.startX + idx * this.intervalX, this.startY, 0);

        return go;
    }
}
