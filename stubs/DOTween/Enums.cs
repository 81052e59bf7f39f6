// DOTween replacement (outside code that cannot be had here): a small working tween engine driven by the engine stand-in's frames.
namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Unset, Linear, InOutSine, OutQuad, InCubic, OutCubic, InOutCubic, OutQuart, InQuint, InExpo, OutElastic,
        InBack, OutBack, InOutBack
    }

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum PathType { Linear }
    public enum PathMode { Full3D }
}
