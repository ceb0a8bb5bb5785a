using System;
using System.Collections.Generic;
using UnityEngine;

public enum InputActionPrior
{
    INPUT_OP,
}

/// <summary>
/// Receives input actions while active; listeners of a higher priority are told first.
/// </summary>
public class InputActionListener
{
    public bool active;
    public Action<InputAction> callBack;
    public InputActionPrior prior;
}

/// <summary>
/// Hands each input action to the registered listeners.
/// </summary>
public class ActionMgr
{
    List<InputActionListener> listeners = new List<InputActionListener>();

    public void RegisterListener(InputActionListener listener)
    {
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
            listeners.Sort((a, b) => b.prior.CompareTo(a.prior));
        }
    }

    public void UnRegisterListener(InputActionListener listener)
    {
        listeners.Remove(listener);
    }

    public void Dispatch(InputAction action)
    {
        foreach (InputActionListener listener in listeners.ToArray())
        {
            if (listener.active && listener.callBack != null)
            {
                listener.callBack(action);
            }
        }
    }
}

/// <summary>
/// Turns the mouse into input actions for the scene: a press, drags while the button is held and
/// the pointer moves, and a release, which is also a click when the pointer did not move. While
/// MouseFocus is off (a guide step), the scene gets no input. SetKeyCode lets a key send a click
/// action with the given id.
/// </summary>
public class InputManager
{
    ActionMgr actionMgr = new ActionMgr();
    Dictionary<int, KeyCode> keyCodes = new Dictionary<int, KeyCode>();
    bool mouseFocus = true;
    bool pressed;
    bool moved;
    Vector2 lastPos;

    public ActionMgr ActionMgr
    {
        get { return actionMgr; }
    }

    public bool MouseFocus
    {
        get { return mouseFocus; }
        set { mouseFocus = value; }
    }

    public void Start()
    {
        pressed = false;
    }

    public void SetKeyCode(int actionId, KeyCode key)
    {
        keyCodes[actionId] = key;
    }

    public void Update()
    {
        foreach (KeyValuePair<int, KeyCode> kv in keyCodes)
        {
            if (Input.GetKeyDown(kv.Value))
            {
                InputAction keyAction = new InputAction();
                keyAction.id = kv.Key;
                actionMgr.Dispatch(keyAction);
            }
        }
        if (!mouseFocus)
        {
            pressed = false;
            return;
        }
        Vector2 pos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            pressed = true;
            moved = false;
            lastPos = pos;
            IA_OnePointPress press = new IA_OnePointPress();
            press.pos = pos;
            actionMgr.Dispatch(press);
        }
        else if (pressed && Input.GetMouseButton(0) && pos != lastPos)
        {
            moved = true;
            IA_OnePointDrag drag = new IA_OnePointDrag();
            drag.pos = pos;
            drag.deltaPos = pos - lastPos;
            drag.deltaTime = Time.deltaTime;
            lastPos = pos;
            actionMgr.Dispatch(drag);
        }
        if (pressed && Input.GetMouseButtonUp(0))
        {
            pressed = false;
            if (!moved)
            {
                IA_OnePointClick click = new IA_OnePointClick();
                click.pos = pos;
                actionMgr.Dispatch(click);
            }
            IA_OnePointRelease release = new IA_OnePointRelease();
            release.pos = pos;
            actionMgr.Dispatch(release);
        }
    }
}
