using System;

namespace Sandbox
{
    /// <summary>
    /// A dish a character has learned. bNew marks a dish not yet looked at; a sealed dish is kept
    /// off the menus.
    /// </summary>
    [Serializable]
    public class DishLearned : PBDishLearnStatus
    {
        public bool bNew;
        public bool bSealed;
    }
}
