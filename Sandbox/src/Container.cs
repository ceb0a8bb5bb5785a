/*
 * Creates the visible dish container for one output slot by loading a prefab chosen by the current
 * shop's type and attaching it under that slot.
 */
using UnityEngine;

public class Container
{
    ContainerComp comp;
    int slotId;

    public ContainerComp Comp { get { return comp; } }
    /// <summary>
    /// Comp stays null if the slot is not found or the prefab fails to load, so callers must check
    /// it before use.
    /// </summary>
    public void Initialize(int index)
    {
        slotId = index;
        CreateComp(slotId);
    }

    private void CreateComp(int slotID)
    {
        Transform bottom = LevelInfo.FindMainQueueOutputSlot(slotId);
        if (bottom == null)
        {
            Logger.LogError("container cannot find slot " + slotID);
            return;
        }
        SceneSlot bottomSlot = bottom.GetComponent<SceneSlot>();
        // The shop type's string form is appended to the path, giving one prefab per shop type.
        var prefab = Resources.Load("Prefab/Misc/Container_prefab_" + BattleMgr.Instance.CurrentShop.type) as GameObject;
        if (prefab != null)
        {
            GameObject containerGO = GameObject.Instantiate(prefab);
            containerGO.name = "Dish Container " + slotID;
            containerGO.transform.parent = bottomSlot.transform;
            // Reset after reparenting so the container sits exactly at the slot's origin.
            containerGO.transform.localPosition = Vector3.zero;
            this.comp = containerGO.GetComponent<ContainerComp>();
            this.comp.MySlot = bottomSlot;
        }
    }
}
