namespace Sandbox
{
    /// <summary>
    /// Kinds of Relation.relationType. Enemy sits below unknown, so "at or below acquaintance"
    /// takes in enemies too.
    /// </summary>
    public class RelationType
    {
        public const int enemy = -1;
        public const int unknown = 0;
        public const int acquaintance = 1;
        public const int friend = 2;
        public const int lover = 3;
        public const int marrage = 4;
    }
}
