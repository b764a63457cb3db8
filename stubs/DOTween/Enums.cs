// Stands in for DOTween's enums: Ease, LoopType, UpdateType, PathType and PathMode (the values the game names, numbered as in DOTween).
namespace DG.Tweening
{
    public enum Ease
    {
        Linear = 1,
        InSine = 2,
        OutSine = 3,
        InQuad = 5,
        /// <summary>The ease of a tween that was given none.</summary>
        OutQuad = 6,
        InCubic = 8,
        OutCubic = 9,
        OutQuart = 12,
        InBack = 26,
        OutBack = 27,
        OutBounce = 30,
        Flash = 32
    }

    public enum LoopType
    {
        Restart = 0,
        Yoyo = 1,
        Incremental = 2
    }

    public enum UpdateType
    {
        Normal = 0,
        Late = 1
    }

    public enum PathType
    {
        CatmullRom = 1
    }

    public enum PathMode
    {
        Ignore = 0
    }
}
