namespace Sandbox
{
    /// <summary>
    /// How much a character wants to use one interaction command on another.
    /// </summary>
    public class InteractCmdWish
    {
        public int cmdId;
        public int wish;

        /// <summary>
        /// Sorts by wish, highest first.
        /// </summary>
        public static int CompareWish(InteractCmdWish a, InteractCmdWish b)
        {
            return b.wish.CompareTo(a.wish);
        }
    }
}
