using UnityEngine;

/// <summary>
/// Screen-side half of NPCLogFrame: the person's name and one row for each line of its log.
/// </summary>
public class NPCLogWrapper : MonoBehaviour
{
    public UILabel lb_name;
    public UIGrid logGrid;
    public GameObject logItemPrefab;
    public GameObject emptyGO;

    void ShowLog(Sandbox.Character c)
    {
        lb_name.text = c.GetFullName();
        foreach (string line in c.log)
        {
            GameObject go = Instantiate(logItemPrefab) as GameObject;
            go.transform.parent = logGrid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.GetComponent<UILabel>().text = line;
        }
        logGrid.Reposition();
        emptyGO.SetActive(c.log.Count == 0);
    }
}
