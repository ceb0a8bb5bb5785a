using UnityEngine;
internal class IA_OnePointDrag:InputAction
{
    public Vector2 deltaPos, pos;
    public float deltaTime;
    public IA_OnePointDrag()
    {
        // Fixed id that input handling uses to tell action types apart.
        id = 3;
    }
}
internal class IA_TwoPointDrag : InputAction
{
    public Vector2 deltaPos0, deltaPos1, pos0, pos1;
    public float deltaTime0, deltaTime1;
    public IA_TwoPointDrag()
    {
        // Same per-type id rule.
        id = 12;
    }
}
