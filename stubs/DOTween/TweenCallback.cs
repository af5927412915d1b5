// Stand-in for DOTween's TweenCallback (DG.Tweening): the callback type of OnComplete.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
