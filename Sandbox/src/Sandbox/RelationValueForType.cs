namespace Sandbox
{
    /// <summary>
    /// The relation value a pair is expected to have reached for each kind of relation. The
    /// success chances of making friends, confessing and getting engaged grow by one point for
    /// every 5 above these values. A new acquaintance starts near Character.baseRelation (75).
    /// </summary>
    public class RelationValueForType
    {
        public const int valueForFriend = 150;
        public const int valueForLover = 250;
        public const int valueForMarrage = 350;
    }
}
