// Stand-in for the AnimationOrTween namespace of a UI plug-in: the BB character files only import
// it, so it holds just its direction enum.
namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1
    }
}
