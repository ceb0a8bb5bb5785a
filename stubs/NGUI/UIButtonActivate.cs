// Stand-in for NGUI's UIButtonActivate: a click on its object switches the target object on.
// Prefab descriptions use it where a button opens a panel by itself.
using UnityEngine;

public class UIButtonActivate : MonoBehaviour
{
    public GameObject target;

    void OnClick()
    {
        if (target != null) target.SetActive(true);
    }
}
