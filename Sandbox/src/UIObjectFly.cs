using UnityEngine;

/// <summary>
/// One of a group of UI pieces that fly together (the cube transition); it carries its colour and
/// timing, and AllCountInGroup is the size of the group.
/// </summary>
public class UIObjectFly : MonoBehaviour
{
    public static int AllCountInGroup = 0;

    public bool bDestoryAfterComplete = true;
    public float delay_of_step_one;

    public void SetColor(Color color)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.color = color;
        }
    }
}
