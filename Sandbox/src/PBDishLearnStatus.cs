using System;

/// <summary>
/// Saved learning state of one dish: its id and the proficiency reached.
/// </summary>
[Serializable]
public class PBDishLearnStatus
{
    public int dishId;
    public int proficiency;
}
