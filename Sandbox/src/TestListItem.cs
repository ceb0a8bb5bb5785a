/*
 * Shows an int passed in as object on its name label.
 */
using UnityEngine;

public class TestListItem : MonoBehaviour
{
	public UILabel lb_name;
	
	void InitiateByData(object  data)
	{
		var nPrivateID = (int)data;
		
		lb_name.text  = nPrivateID.ToString();
	}
}
