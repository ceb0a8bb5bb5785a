/*
 * GUI message type for the attack button, carrying only the name given to its base.
 */
using UnityEngine;

public class BtnAttackMsg : GUIMsg 
{
	public BtnAttackMsg( string name ) : base(name)
	{

	}
}
