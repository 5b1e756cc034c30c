/// <summary>
/// Screen edges a web view can transition from, or none.
/// </summary>
public enum UniWebViewTransitionEdge
{
    None,
    Top,
    Left,
    Bottom,
    Right
}
