/*
 * Base for input handlers that own an InputActionListener; the empty virtual hooks let subclasses
 * override only what they need.
 */
using UnityEngine;

public abstract class OperationMgr
{
	protected InputActionListener listener;
	public InputActionListener IA_Listener
	{
		get
		{
			return listener;
		}
	}

	protected OperationMgr()
	{
	}

	protected virtual void CaptureInputAction(InputAction action)
	{

	}

	public virtual void Release()
	{
	}

	public virtual void Update()
	{
	}
}
