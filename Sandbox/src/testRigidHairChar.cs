/*
 * Draws six buttons that each push the assigned Rigidbody once per click, scaled by coef. The
 * right/left and forward/backward buttons add a force along world ±x and ±z, and the arrow buttons
 * add torque about world up. Nothing is drawn while no Rigidbody is assigned.
 */
using UnityEngine;

public class testRigidHairChar : MonoBehaviour
{
	public float coef = 10;
	
	public Rigidbody characterToControl;
	
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	void OnGUI() 
	{
		if(characterToControl == null)
		{
			return;
		}
		
		// The buttons form three columns at x 0, 110 and 220, each with rows at y 0 and 60.
		if(GUI.Button(new Rect(0, 0, 100, 50), "right"))
		{
			characterToControl.AddForce(new Vector3(1, 0, 0) * coef);
		}
		if(GUI.Button(new Rect(0, 60, 100, 50), "left"))
		{
			characterToControl.AddForce(new Vector3(-1, 0, 0) * coef);
		}
		
		if(GUI.Button(new Rect(110, 0, 100, 50), "->"))
		{
			characterToControl.AddTorque(Vector3.up * coef);
		}
		if(GUI.Button(new Rect(110, 60, 100, 50), "<-"))
		{
			characterToControl.AddTorque(Vector3.up * coef * -1);
		}
		
		if(GUI.Button(new Rect(220, 0, 100, 50), "forward"))
		{
			characterToControl.AddForce(new Vector3(0, 0, 1) * coef);
		}
		if(GUI.Button(new Rect(220, 60, 100, 50), "backward"))
		{
			characterToControl.AddForce(new Vector3(0, 0, -1) * coef);
		}
	}
}
