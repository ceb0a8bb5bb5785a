// Stand-in for the Vibration plugin: there is no motor, so a call does nothing.
public static class Vibration
{
    public static void VibratePop() { }
}
