/*
 * Declares two parameterless void delegate types, one each for cancel and confirm callbacks.
 */
using UnityEngine;

public class CommonDlg
{
	public  delegate void ProcessCancel();
	public delegate void ProcessConfirm();
}
