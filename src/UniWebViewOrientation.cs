/// <summary>
/// Screen orientations a web view can take: portrait or landscape.
/// </summary>
public enum UniWebViewOrientation
{
    Portrait,
    LandScape
}
