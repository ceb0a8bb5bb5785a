namespace Sandbox
{
    /// <summary>
    /// Values of Character.specialStatus. The police and hospital screens test 4 and 3, and the
    /// training result tests 6. They are the values of GameConfig.Status*.
    /// </summary>
    public class SpecialStatusType
    {
        public const int normal = 0;
        public const int travel = 1;
        public const int sick = 2;
        public const int hospital = 3;
        public const int prison = 4;
        public const int terroristAttack = 5;
        public const int trainning = 6;
    }
}
