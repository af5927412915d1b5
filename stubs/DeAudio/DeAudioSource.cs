// Part of the DeAudio stand-in (DG.DeAudio): one playing voice of a group; there is no sound device, it only keeps its state and play time.
using UnityEngine;

namespace DG.DeAudio
{
    internal sealed class DeAudioSource
    {
        internal AudioClip Clip;
        internal float Volume;
        internal float Pitch;
        internal bool Loop;
        internal float Time;
        internal bool IsPlaying;
        internal bool IsPaused;

        /// <summary>Stopped by a call (not run to its end): Resume can start it again.</summary>
        internal bool IsStopped;

        /// <summary>Neither playing, paused nor resumable: free for the next Play in the group.</summary>
        internal bool IsFree
        {
            get { return !IsPlaying && !IsPaused && !IsStopped; }
        }

        internal void Play(AudioClip clip, float fromTime, float volume, float pitch, bool loop)
        {
            Clip = clip;
            Time = fromTime;
            Volume = volume;
            Pitch = pitch;
            Loop = loop;
            // As with an audio source, nothing plays without a clip.
            IsPlaying = clip != null;
            IsPaused = false;
            IsStopped = false;
        }

        internal void Stop()
        {
            if (IsPlaying || IsPaused)
            {
                IsPlaying = false;
                IsPaused = false;
                IsStopped = true;
                Time = 0f;
            }
        }

        internal void Pause()
        {
            if (IsPlaying)
            {
                IsPlaying = false;
                IsPaused = true;
            }
        }

        internal void Resume()
        {
            if (IsPaused || IsStopped)
            {
                IsPlaying = true;
                IsPaused = false;
                IsStopped = false;
            }
        }

        /// <summary>Plays on for the given time; a clip that is not looping ends at its length.</summary>
        internal void Advance(float deltaTime)
        {
            if (!IsPlaying)
            {
                return;
            }
            Time += deltaTime;
            float length = Clip.length;
            if (Time < length)
            {
                return;
            }
            if (Loop && length > 0f)
            {
                Time %= length;
            }
            else
            {
                IsPlaying = false;
                Time = 0f;
            }
        }
    }
}
