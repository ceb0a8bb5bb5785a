using UnityEngine;

/// <summary>
/// Attached as a marker only; it has no behaviour of its own.
/// </summary>
public class TrashBinComp : MonoBehaviour {
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
