// Stand-in for the LeanTween tween library: to be filled.
public static class LeanTween
{
    internal static int tweensRunning => 0;
    public static void update() { }
}
