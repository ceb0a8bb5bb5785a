/*
 * Holds references to an employee's name label, portrait, character and employee view for other
 * code to fill; it has no behavior of its own.
 */
using UnityEngine;

public class EmployeeInfoItem : MonoBehaviour
{

	public UILabel name;
	public roleImageNGUINew roleImg;

	public Sandbox.Character charInfo;
	public PBViewEmployee employeeInfo;

}
