/*
 * Builds the browser screen's lists in NGUI grids. These are two fixed chapter buttons on wake,
 * the instance buttons of a chosen chapter, and a detail panel with the selected instance's name,
 * typed-out description and level conditions. The browser frame calls these methods by name after
 * storing the selection, so this class reads the chosen config back from that frame. Every list is
 * rebuilt the same way: destroy the old items, reposition the grid, clear the tracking list, then
 * add new items.
 */
using UnityEngine;
using System.Collections.Generic;

public class InstancesBrowserFrameWrapper : MonoBehaviour
{
	public UIGrid chapterGrid;
    public GameObject chapterItemPrefab;

    public UIGrid instanceGrid;
    public GameObject instanceItemPrefab;

	public UILabel selectedInstance_name;
	public UIGrid selectedInstance_conditionGrid;
	public GameObject conditionPrefab;
	public UILabel selectedInstance_desc;

	TyperEffect selectedInstance_desc_typer;

    private List<ChapterItem> chapterItems = new List<ChapterItem>();
    private List<InstanceItem> instanceItems = new List<InstanceItem>();
	private List<LevelConditionItem> selectedInstance_conditionItems = new List<LevelConditionItem>();

    // Use this for initialization
    void Awake()
    {
		{
			AddChapterItem("[i]混迹街头[-]", 1);
		}

		{
			AddChapterItem("[i]三秦套餐[-]", 2);
		}

		// Cached once so each detail refresh can play the description through the typer.
		selectedInstance_desc_typer = selectedInstance_desc.GetComponent<TyperEffect>();
    }

    private void AddChapterItem(string name, int id)
    {
        GameObject go = (GameObject)Instantiate(chapterItemPrefab);
		ChapterItem item = go.GetComponent<ChapterItem>();
		item.Init(name, id);
        go.transform.parent = chapterGrid.transform;

        chapterItems.Add(item);
    }

	void OnChapterSelected(int chapterId)
	{
		// Each chapter button receives the chosen id so it can update its own look.
		foreach (ChapterItem item in chapterItems)
		{
			(item as ChapterItem).Refresh(chapterId);
		}
        RefreshChapterInstances(chapterId);
	}

	void RefreshChapterInstances(int chapterId)
	{
		{
            foreach (InstanceItem item in instanceItems)
            {
                Transform trans = (item as InstanceItem).transform;
                // Items are unparented and destroyed at once so the Reposition call right after
                // lays out a grid without them.
                trans.parent = null;
                DestroyImmediate(trans.gameObject);
            }			
			instanceGrid.Reposition();
			instanceItems.Clear();
		}
        // The same single instance id is added whatever chapterId was chosen.
        AddInstanceItem(910101);
        instanceGrid.Reposition();
    }

        void OnInstanceSelected(int instanceID)
    {
		foreach (InstanceItem item in instanceItems)
		{
			(item as InstanceItem).Refresh(instanceID);
		}

		// Reads the config the frame set just before calling this method.
		RefreshInstanceDetail(InstancesBrowserFrame.Instance.SelectedInstanceConfig);
    }

	void RefreshInstanceDetail(InstanceConfig config)
	{
		InitInstanceDetailConditions(config);
        selectedInstance_name.text = "[i]" + config.name + "[-]";
        selectedInstance_desc_typer.ShowText(config.description, null);

    }


    private void AddInstanceItem(int id)
    {
        InstanceConfig data = App.Game.GDHolder.GetInstanceConfig(id);

        if (data == null)
        {
            Logger.LogError("Error! cannot find config of instance " + id);
            return;
        }

        GameObject go = (GameObject)Instantiate(instanceItemPrefab);
        InstanceItem item = go.GetComponent<InstanceItem>();
        item.Init(data.name, id);
        go.transform.parent = instanceGrid.transform;
        // Assigning transform.parent keeps world scale, so the local scale is reset to 1 to show
        // the prefab at its own size inside the grid.
        go.transform.localScale = new Vector3(1f, 1f, 1f);

        instanceItems.Add(item);
    }

	void InitInstanceDetailConditions(InstanceConfig config)
	{
        foreach (LevelConditionItem item in selectedInstance_conditionItems)
		{
			Transform trans = (item as LevelConditionItem).transform;
			trans.parent = null;
			DestroyImmediate(trans.gameObject);
        }
        selectedInstance_conditionGrid.Reposition();
		selectedInstance_conditionItems.Clear();

		for(int i = 0; i < config.SuccessCheckers.Count; i++)
		{
			string text = UIUtil.ConvertLevelCondition(config.SuccessCheckers[i], true);
			// Success conditions are listed before failure conditions, and all are shown as not
			// passed.
			AddConditionItem(text, false);
		}

		for (int i = 0; i < config.FailureCheckers.Count; i++)
		{
			string text = UIUtil.ConvertLevelCondition(config.FailureCheckers[i], true);
			AddConditionItem(text, false);
		}

		selectedInstance_conditionGrid.Reposition();
    }

    private void AddConditionItem(string text, bool bPass)
    {
        GameObject go = (GameObject)Instantiate(conditionPrefab);
        LevelConditionItem item = go.GetComponent<LevelConditionItem>();
		// Set before Init so the item is built with the checker hidden.
		item.bShowChecker = false;
        item.Init(bPass, text, true, false);
		selectedInstance_conditionItems.Add(item);
        go.transform.parent = selectedInstance_conditionGrid.transform;
        go.transform.localScale = new Vector3(1f, 1f, 1f);
    }
}
