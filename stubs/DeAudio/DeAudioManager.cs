// Stand-in for DeAudio's DeAudioManager (DG.DeAudio): groups with a volume and sources that keep their clip and
// play state; no sound device, play time and fades run over the engine's frames.
using System.Collections.Generic;
using UnityEngine;

namespace DG.DeAudio
{
    public static class DeAudioManager
    {
        private static readonly Dictionary<DeAudioGroupId, DeAudioGroup> _groups = new Dictionary<DeAudioGroupId, DeAudioGroup>();

        static DeAudioManager()
        {
            Engine.Updating += Update;
        }

        /// <summary>
        /// Sets up the FX, Music and Ambient groups at full volume (the real one loads the manager
        /// prefab of that name). Later calls keep the groups as they are.
        /// </summary>
        public static void Init(string managerName)
        {
            foreach (DeAudioGroupId id in new[] { DeAudioGroupId.FX, DeAudioGroupId.Music, DeAudioGroupId.Ambient })
            {
                if (!_groups.ContainsKey(id))
                {
                    _groups[id] = new DeAudioGroup();
                }
            }
        }

        /// <summary>Plays the clip in its group with its own volume, pitch and loop.</summary>
        public static void Play(DeAudioClipData clipData)
        {
            Play(clipData, clipData.volume, clipData.pitch);
        }

        public static void Play(DeAudioClipData clipData, float volume, float pitch)
        {
            PlayFrom(clipData, 0f, volume, pitch, clipData.loop);
        }

        /// <summary>Plays the clip in its group from the given time (seconds).</summary>
        public static void PlayFrom(DeAudioClipData clipData, float fromTime, float volume, float pitch, bool loop)
        {
            _groups[clipData.groupId].FreeSource().Play(clipData.clip, fromTime, volume, pitch, loop);
        }

        /// <summary>Stops every source of every group.</summary>
        public static void Stop()
        {
            foreach (DeAudioGroup group in _groups.Values)
            {
                group.Stop();
            }
        }

        public static void Stop(DeAudioGroupId groupId)
        {
            _groups[groupId].Stop();
        }

        /// <summary>Sets going again the group's sources that were paused or stopped (a stopped one from its start).</summary>
        public static void Resume(DeAudioGroupId groupId)
        {
            _groups[groupId].Resume();
        }

        /// <summary>Sets the group's volume at once, ending a fade running on it.</summary>
        public static void SetVolume(DeAudioGroupId groupId, float volume)
        {
            _groups[groupId].SetVolume(volume);
        }

        /// <summary>Fades the group's volume from its current value to the given one.</summary>
        public static void FadeTo(DeAudioGroupId groupId, float to, float duration, bool ignoreTimeScale)
        {
            _groups[groupId].StartFade(to, duration, ignoreTimeScale, FadeBehaviour.None);
        }

        /// <summary>Fades the group's volume to 0, then pauses or stops its sources as asked.</summary>
        public static void FadeOut(DeAudioGroupId groupId, float duration, bool ignoreTimeScale, FadeBehaviour onCompleteBehaviour)
        {
            _groups[groupId].StartFade(0f, duration, ignoreTimeScale, onCompleteBehaviour);
        }

        private static void Update()
        {
            foreach (DeAudioGroup group in _groups.Values)
            {
                group.Update(Time.deltaTime, Time.unscaledDeltaTime);
            }
        }
    }
}
