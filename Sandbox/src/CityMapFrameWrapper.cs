/*
 * Fills mapGrid on Awake with one instance of mapItemPrefab, resets its local scale after
 * reparenting, then calls Reposition to lay it out.
 */
using UnityEngine;

public class CityMapFrameWrapper : MonoBehaviour {
    public UIGrid mapGrid;
    public GameObject mapItemPrefab;

    private void Awake() {
        AddMapItem (1);
        mapGrid.Reposition ();
    }

    private void AddMapItem(int id) {
        var go = Instantiate(mapItemPrefab);
        go.transform.parent = mapGrid.transform;
        go.transform.localScale = new Vector3(1, 1, 1);
    }
}
