// Stand-in for DeAudio's DeAudioClipData (DG.DeAudio): a clip with the group, volume, pitch and loop to play it with.
using System;
using UnityEngine;

namespace DG.DeAudio
{
    [Serializable]
    public class DeAudioClipData
    {
        public DeAudioGroupId groupId;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        public DeAudioClipData(DeAudioGroupId groupId, bool loop)
        {
            this.groupId = groupId;
            this.loop = loop;
        }
    }
}
