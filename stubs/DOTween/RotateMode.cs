// Stand-in for DOTween's RotateMode (DG.Tweening): Fast turns each axis the short way (at most 180 degrees).
namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast
    }
}
