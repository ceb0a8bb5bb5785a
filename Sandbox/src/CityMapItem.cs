/*
 * Fills a grid with one entry per block of city 0 when it starts. Each entry stores the block's id
 * as its message data and the block's name as its label, and then the grid is laid out.
 */
using UnityEngine;
using Sandbox;

public class CityMapItem : MonoBehaviour
{
    public UIGrid grid;
    public GameObject blockPrefab;

    private void Start()
    {
        this.RefreshUI();
    }

    public void RefreshUI()
    {
        foreach (CityBlock block in App.Game.World.GetCityByID(0).blockList)
        {
            GameObject go = (GameObject) GameObject.Instantiate(this.blockPrefab);
            go.transform.parent = this.grid.transform;
            CityMapBlockItem item = go.GetComponent<CityMapBlockItem>();
            item.msg.msgData = block.blockID;
            item.SetNameText(block.blockName);
        }
        this.grid.Reposition();
    }

    private void ClearBlockList()
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            Object.Destroy(grid.transform.GetChild(i).gameObject);
        }
        // Destroy only takes effect at frame end, so detaching the children lets Reposition lay
        // out an empty grid now.
        grid.transform.DetachChildren();
        grid.Reposition();
    }

}
