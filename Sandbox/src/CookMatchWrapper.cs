using UnityEngine;

/// <summary>
/// Holds no logic; the frame's wrapper calls go elsewhere.
/// </summary>
public class CookMatchWrapper : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
