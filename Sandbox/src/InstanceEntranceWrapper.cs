using UnityEngine;
/// <summary>
/// Empty behaviour with nothing to do at runtime.
/// </summary>
public class InstanceEntranceWrapper : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
