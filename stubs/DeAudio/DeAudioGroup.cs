// Part of the DeAudio stand-in (DG.DeAudio): a group's volume, its sources and the fade running on it.
using System.Collections.Generic;

namespace DG.DeAudio
{
    internal sealed class DeAudioGroup
    {
        internal float Volume = 1f;
        internal readonly List<DeAudioSource> Sources = new List<DeAudioSource>();

        private bool _isFading;
        private float _fadeFrom;
        private float _fadeTo;
        private float _fadeDuration;
        private float _fadeElapsed;
        private bool _fadeIgnoresTimeScale;
        private FadeBehaviour _fadeEnd;

        /// <summary>A free source of the group, else a stopped one, else a new one.</summary>
        internal DeAudioSource FreeSource()
        {
            foreach (DeAudioSource source in Sources)
            {
                if (source.IsFree)
                {
                    return source;
                }
            }
            foreach (DeAudioSource source in Sources)
            {
                if (source.IsStopped)
                {
                    return source;
                }
            }
            DeAudioSource added = new DeAudioSource();
            Sources.Add(added);
            return added;
        }

        internal void SetVolume(float volume)
        {
            _isFading = false;
            Volume = volume;
        }

        internal void StartFade(float to, float duration, bool ignoreTimeScale, FadeBehaviour end)
        {
            _isFading = true;
            _fadeFrom = Volume;
            _fadeTo = to;
            _fadeDuration = duration;
            _fadeElapsed = 0f;
            _fadeIgnoresTimeScale = ignoreTimeScale;
            _fadeEnd = end;
        }

        internal void Stop()
        {
            foreach (DeAudioSource source in Sources)
            {
                source.Stop();
            }
        }

        internal void Pause()
        {
            foreach (DeAudioSource source in Sources)
            {
                source.Pause();
            }
        }

        internal void Resume()
        {
            foreach (DeAudioSource source in Sources)
            {
                source.Resume();
            }
        }

        internal void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (DeAudioSource source in Sources)
            {
                source.Advance(deltaTime);
            }
            if (!_isFading)
            {
                return;
            }
            _fadeElapsed += _fadeIgnoresTimeScale ? unscaledDeltaTime : deltaTime;
            if (_fadeElapsed < _fadeDuration)
            {
                Volume = _fadeFrom + (_fadeTo - _fadeFrom) * (_fadeElapsed / _fadeDuration);
                return;
            }
            Volume = _fadeTo;
            _isFading = false;
            if (_fadeEnd == FadeBehaviour.Stop)
            {
                Stop();
            }
            else if (_fadeEnd == FadeBehaviour.Pause)
            {
                Pause();
            }
        }
    }
}
