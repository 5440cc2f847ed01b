using UnityEngine;

/// <summary>
/// The screen's width to height ratio in lowest terms, printed as "9:16".
/// </summary>
public class AspectRatio
{
    public int Width;
    public int Height;

    public override string ToString()
    {
        return Width + ":" + Height;
    }
}

public static class AspectRatios
{
    public static AspectRatio GetAspectRatio()
    {
        int divisor = Screen.width, rest = Screen.height;
        while (rest != 0)
        {
            int r = divisor % rest;
            divisor = rest;
            rest = r;
        }
        return new AspectRatio { Width = Screen.width / divisor, Height = Screen.height / divisor };
    }
}

/// <summary>
/// The platform the app runs on.
/// </summary>
public static class Platforms
{
    public static RuntimePlatform platform { get { return Application.platform; } }
}
