using System;

namespace Sandbox
{
    /// <summary>
    /// One relation between two characters, kept once in World.charRelations and shared by both:
    /// c1 is the one who made the acquaintance. relationship runs from Character.min_relation to
    /// Character.max_relation; relationType is a RelationType value.
    /// </summary>
    [Serializable]
    public class Relation
    {
        public short c1ID;
        public short c2ID;
        public int relationship;
        public int relationType;
        public int relationTypeBeforeEnemy;

        public bool IsBetween(int id1, int id2)
        {
            return (c1ID == id1 && c2ID == id2) || (c1ID == id2 && c2ID == id1);
        }
    }
}
