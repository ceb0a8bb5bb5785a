/*
 * Gives the object a click handler that performs no action.
 */
using UnityEngine;

public class BtnConfirmHardness : MonoBehaviour
{
	private void OnClick()
	{
	}
}
