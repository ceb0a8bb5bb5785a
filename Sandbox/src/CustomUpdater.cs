using System;
using UnityEngine;

/// <summary>
/// Runs a procedure every frame on the object it sits on.
/// </summary>
public class CustomUpdater : MonoBehaviour
{
    public Action<GameObject> UpdateProc;

    void Update()
    {
        if (UpdateProc != null)
        {
            UpdateProc(gameObject);
        }
    }
}
