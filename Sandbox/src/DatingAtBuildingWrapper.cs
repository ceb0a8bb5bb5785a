/*
 * Builds the building screen from what DatingAtBuildingFrame hands it. InitPeopleHere, called when
 * the frame opens, adds a row for each person and hides the command group. ShowCmds, called after
 * a person is picked or a command is done, opens the group and rebuilds its buttons. Both methods
 * are private and are reached by name through GUIFrame.CallWapperFunction, so their names and
 * parameter lists must keep matching the frame's calls.
 */
using System.Collections.Generic;
using Sandbox;
using UnityEngine;

/// <summary>
/// Screen-side half of DatingAtBuildingFrame: the building's name, a row for each person there,
/// and the commands for the person picked.
/// </summary>
public class DatingAtBuildingWrapper : MonoBehaviour
{
    public UILabel lb_buildingName;
    public UIGrid peopleGrid;
    public GameObject personPrefab;
    public GameObject nobodyGO;

    public GameObject cmdGroup;
    public UILabel lb_selectedName;
    public UIGrid cmdGrid;
    public GameObject cmdItemPrefab;

    void InitPeopleHere(CityBuilding building, List<Sandbox.Character> people)
    {
        lb_buildingName.text = building.name;
        foreach (Sandbox.Character npc in people)
        {
            GameObject go = Instantiate(personPrefab) as GameObject;
            go.transform.parent = peopleGrid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.name = "person" + npc.characterID;
            // The frame finds the picked person through this component on the clicked row
            // (UICamera.selectedObject), so the prefab must carry it.
            go.GetComponent<CityBlockNPCBasicInfoItem>().Init(npc);
        }
        peopleGrid.Reposition();
        // The placeholder shows only when the list is empty: with zero people the grid stays empty
        // and nobodyGO is shown.
        nobodyGO.SetActive(people.Count == 0);
        cmdGroup.SetActive(false);
    }

    /// <summary>
    /// Rebuilt on every call, as the commands change with the relation.
    /// </summary>
    void ShowCmds(Sandbox.Character npc, List<World.InteractCmd> cmds)
    {
        cmdGroup.SetActive(true);
        lb_selectedName.text = npc.GetFullName();
        for (int i = 0; i < cmdGrid.transform.childCount; i++)
        {
            // Destroy only takes effect at the end of the frame, so the old buttons would still be
            // grid children when Reposition runs.
            Destroy(cmdGrid.transform.GetChild(i).gameObject);
        }
        // DetachChildren takes the old buttons out of the grid at once, so Reposition lays out
        // only the new ones.
        cmdGrid.transform.DetachChildren();
        foreach (World.InteractCmd cmd in cmds)
        {
            GameObject go = Instantiate(cmdItemPrefab) as GameObject;
            go.transform.parent = cmdGrid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.name = "cmd" + cmd.cmdID;
            InteractCmdItem item = go.GetComponent<InteractCmdItem>();
            item.cmdID = cmd.cmdID;
            item.cmdName.text = cmd.cmdName;
        }
        cmdGrid.Reposition();
    }
}
