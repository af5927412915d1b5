// Stand-in for DeAudio's DeAudioGroupId (DG.DeAudio): the audio groups the game plays into.
namespace DG.DeAudio
{
    public enum DeAudioGroupId
    {
        FX,
        Music,
        Ambient
    }
}
