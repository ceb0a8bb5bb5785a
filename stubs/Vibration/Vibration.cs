// Stand-in for the Vibration plugin: there is no motor; each call is only counted.
public static class Vibration
{
    public static int PopCount;

    public static void VibratePop() { PopCount++; }
}
