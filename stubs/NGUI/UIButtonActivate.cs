// Stand-in for NGUI's UIButtonActivate: a click on its object switches the target object on (or
// off, with state false). Prefab descriptions use it where a button opens a panel by itself.
using UnityEngine;

public class UIButtonActivate : MonoBehaviour
{
    public GameObject target;
    public bool state = true;

    void OnClick()
    {
        if (target != null) NGUITools.SetActive(target, state);
    }
}
