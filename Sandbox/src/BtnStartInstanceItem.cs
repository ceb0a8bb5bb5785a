/*
 * Has empty Start and Update methods, so it adds no behaviour to its object.
 */
using UnityEngine;

public class BtnStartInstanceItem : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
