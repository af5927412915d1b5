// Stand-in for DeAudio's FadeBehaviour (DG.DeAudio): what happens to a group's sources when its fade out ends.
namespace DG.DeAudio
{
    public enum FadeBehaviour
    {
        None,
        Pause,
        Stop
    }
}
