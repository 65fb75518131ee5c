// DOTween replacement (DG.Tweening): the enums the game names: Ease, LoopType, PathType, PathMode.
namespace DG.Tweening
{
    /// <summary>Easing curves, in DOTween's order so that stored numbers keep their meaning. Unset means the default, OutQuad.</summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        InOutBounce
    }

    /// <summary>Restart: each loop starts again from the start value.</summary>
    public enum LoopType
    {
        Restart
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    /// <summary>Full3D: SetLookAt turns the target in all three axes; Ignore: the path sets no orientation.</summary>
    public enum PathMode
    {
        Ignore,
        Full3D
    }

    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);
}
