/*
 * Gesture records: each subclass sets its id in its constructor, so a manager can switch on id and
 * then cast to the matching subclass to read its position fields.
 */
using UnityEngine;
/// <summary>
/// One input gesture. id tells the kinds apart; the constants are the ids the operation managers
/// switch on.
/// </summary>
public class InputAction
{
    public const int IA_ONE_POINT_CLICK = 1;
    public const int IA_ONE_POINT_PRESS = 2;
    public const int IA_ONE_POINT_DRAG = 3;
    public const int IA_ONE_POINT_RELEASE = 4;
    public const int IA_TWO_POINT_DRAG = 12;
    public const int IA_TWO_POINT_RELEASE = 13;

    /// <summary>
    /// Left at 0 on a bare InputAction, which matches none of the constants above.
    /// </summary>
    public int id;
}
internal class IA_OnePointClick : InputAction
{
    public Vector2 pos;
    public IA_OnePointClick()
    {
        id = IA_ONE_POINT_CLICK;
    }
}
internal class IA_OnePointPress : InputAction
{
    public Vector2 pos;
    public IA_OnePointPress()
    {
        id = IA_ONE_POINT_PRESS;
    }
}
internal class IA_OnePointRelease : InputAction
{
    public Vector2 pos;
    public IA_OnePointRelease()
    {
        id = IA_ONE_POINT_RELEASE;
    }
}
internal class IA_OnePointDrag:InputAction
{
    public Vector2 deltaPos, pos;
    public float deltaTime;
    public IA_OnePointDrag()
    {
        // The literal 3 equals IA_ONE_POINT_DRAG, so switches on that constant reach this class.
        id = 3;
    }
}
internal class IA_TwoPointDrag : InputAction
{
    /// <summary>
    /// Each point keeps its own delta, position and time, suffixed 0 or 1.
    /// </summary>
    public Vector2 deltaPos0, deltaPos1, pos0, pos1;
    public float deltaTime0, deltaTime1;
    public IA_TwoPointDrag()
    {
        // The literal 12 equals IA_TWO_POINT_DRAG.
        id = 12;
    }
}
