/*
 * Plays game effects, NPC sounds, background music and environment ambience through
 * DeAudioManager, which groups them as FX, Music and Ambient. Every Sound goes through PlaySound,
 * which locks it for a duration so repeated requests during the lock are dropped; a coroutine
 * unlocks it later. SwitchToMusic and SwitchToAmbience cross-fade the two background groups. They
 * also set a static flag, shared with PlayAmbience and the random-sounds coroutine, that decides
 * whether the ambience loop restarts and whether random environment sounds keep playing. Volumes
 * are applied through three setters, which initialize the library themselves if Awake has not.
 */
using DG.DeAudio;
using DG.Tweening;
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class SoundManager : MonoBehaviourSingleton<SoundManager>
{
    #region Fields

    [Header("Settings")]
    public string LibraryName = "DeAudioManager";

    [Header("Effects")]
    public Sound Error;
    public Sound SmallNPCHit;
    public Sound NPCHit;
    /// <summary>
    /// Arrays like this one are picked from at random. Random.Range with int bounds excludes the
    /// upper bound, so every element can be chosen, but the array must not be empty.
    /// </summary>
    public Sound[] ShoutHit;
    public Sound ShoutDrown;
    public Sound Freeze;
    public Sound SpeedBoost;
    public Sound ButtonClicked;
    public Sound PickedUp;
    public Sound Dump;
    public Sound Whistle;
    public Sound Bubble;
    public Sound Watergun;
    public Sound WaveAscending;
    public Sound WaveDescending;
    public Sound TookPortal;
    public Sound PickFloatingObject;
    public Sound Throw;
    public Sound ThrowOnWater;
    public Sound Campfire;
    public Sound Wind;
    public Sound ThrowableMolusActivated;
    public Sound[] MolusThrown;
    public Sound NotThrowableMolusActivated;
    public Sound OnPortal;
    public Sound OnLadder;

    [Header("NPC")]
    public Sound[] Swim;
    public Sound Plunger;
    public Sound Bomberboy;
    public Sound Fisherman;
    public Sound Boomerang;
    public Sound RicochetThrow;
    public Sound Ricochet;
    public Sound Window;
    public Sound Draught;
    public Sound Fish;
    public Sound Crab;

    [Header("Random sounds")]
    public float RandomSoundsMinFrequency;
    public float RandomSoundsMaxFrequency;
    public Sound[] RandomPoolSounds;
    public Sound[] RandomRiverSounds;
    public Sound[] RandomSeaSounds;

    [Header("Ambience")]
    public Sound AmbiencePool;
    public Sound AmbienceRiver;
    public Sound AmbienceSea;

    [Header("Musics")]
    public Sound Music;

    //Init

    private static bool _hasMusicStarted;
    /// <summary>
    /// Set by the first PlayMusic call, so later calls resume the group instead of restarting the
    /// clip.
    /// </summary>
    private static bool _isInitialized;
    /// <summary>
    /// True while ambience is the active background; PlayAmbience reads it, and PlayRandomSounds
    /// checks it before every sound.
    /// </summary>
    private static bool _isPlayingAmbience;
    /// <summary>
    /// Handle of the running random-sounds coroutine. It is stopped before a new one starts, so
    /// only one runs at a time.
    /// </summary>
    private static Coroutine _randomSoundsCoroutine;

    private void Awake()
    {
        // Initialization runs only when no Instance exists yet.
        if (Instance != null)
        {
            return;
        }
        base.Awake();
        DeAudioManager.Init(LibraryName);
        _isInitialized = true;
    }

    #endregion

    #region Sounds

    /// <summary>
    /// Methods with a pitch argument always pass a fixed pitch, 1 by default, so the Sound's own
    /// pitch and random variation never apply to them.
    /// </summary>
    public void PlayErrorSound(float pitch = 1)
    {
        Instance.PlaySound(Error, pitch);
    }

    public void PlaySwimSound()
    {
        var swimIndex = Random.Range(0, Swim.Length);
        Instance.PlaySound(Swim[swimIndex]);
    }

    public void PlaySmallHitSound(float pitch = 1)
    {
        Instance.PlaySound(SmallNPCHit, pitch);
    }

    public void PlayHitSound(float pitch = 1)
    {
        Instance.PlaySound(NPCHit, pitch);
    }

    /// <summary>
    /// The impact plays at once, and a random shout follows 0.1 s later through a coroutine.
    /// </summary>
    public void PlayNPCHitSound(float pitch = 1)
    {
        Instance.PlayHitSound(pitch);
        var hitIndex = Random.Range(0, ShoutHit.Length);
        StartCoroutine(Instance.DoPlaySoundAfterDelay(ShoutHit[hitIndex], 0.1f));
    }

    public void PlayButtonClickedSound()
    {
        Instance.PlaySound(ButtonClicked);
    }

    public void PlayPickedUpSound()
    {
        Instance.PlaySound(PickedUp);
    }

    public void PlayDumpSound()
    {
        Instance.PlaySound(Dump);
    }

    public void PlayWhistleSound()
    {
        Instance.PlaySound(Whistle);
    }

    public void PlayBubbleSound()
    {
        Instance.PlaySound(Bubble);
    }

    public void PlayShoutDrownSound()
    {
        Instance.PlaySound(ShoutDrown);
    }

    /// <summary>
    /// Delayed sounds run in a coroutine on this component, so they are lost if its GameObject is
    /// deactivated or destroyed before the delay ends. The lock is checked when the delay ends, not
    /// when the call is made.
    /// </summary>
    public void PlayFreezeSound()
    {
        StartCoroutine(Instance.DoPlaySoundAfterDelay(Freeze, 0.2f));
    }

    public void PlaySpeedBoostSound()
    {
        Instance.PlaySound(SpeedBoost);
    }

    public void PlayWatergunSound()
    {
        Instance.PlaySound(Watergun);
    }

    public void PlayThrowSound()
    {
        Instance.PlaySound(Throw);
    }

    public void PlayThrowOnWaterSound()
    {
        Instance.PlaySound(ThrowOnWater);
    }

    public void PlayPlungerSound(float pitch = 1)
    {
        Instance.PlaySound(Plunger, pitch);
    }

    public void PlayFishermanSound()
    {
        Instance.PlaySound(Fisherman);
    }

    public void PlayBomberboySound()
    {
        Instance.PlaySound(Bomberboy);
    }

    public void PlayBoomerangSound()
    {
        Instance.PlaySound(Boomerang);
    }

    public void PlayRicochetThrowSound()
    {
        Instance.PlaySound(RicochetThrow);
    }

    public void PlayRicochetSound()
    {
        Instance.PlaySound(Ricochet);
    }

    public void PlayWindowSound()
    {
        Instance.PlaySound(Window);
    }

    public void PlayDraughtSound()
    {
        Instance.PlaySound(Draught);
    }

    public void PlayFishSound()
    {
        Instance.PlaySound(Fish);
    }

    public void PlayCrabSound()
    {
        Instance.PlaySound(Crab);
    }

    public void PlayWaveSound(bool isAscending)
    {
        Instance.PlaySound(isAscending ? WaveAscending : WaveDescending);
    }

    public void PlayTookPortalSound()
    {
        Instance.PlaySound(TookPortal);
    }

    public void PlayPickFloatingObjectSound()
    {
        StartCoroutine(Instance.DoPlaySoundAfterDelay(PickFloatingObject, 0.2f));
    }

    public void PlayCampfireSound()
    {
        Instance.PlaySound(Campfire);
    }

    public void PlayWindSound()
    {
        // A second call within the 5 s delay starts its own coroutine; the lock in PlaySound then
        // decides whether both calls play.
        StartCoroutine(Instance.DoPlaySoundAfterDelay(Wind, 5f));
    }

    public void PlayThrowableMolusActivatedSound()
    {
        Instance.PlaySound(ThrowableMolusActivated);
    }

    public void PlayMolusThrownSound()
    {
        var molusThrowIndex = Random.Range(0, MolusThrown.Length);
        Instance.PlaySound(MolusThrown[molusThrowIndex]);
    }

    public void PlayNotThrowableMolusActivatedSound()
    {
        Instance.PlaySound(NotThrowableMolusActivated);
    }

    public void PlayOnPortalSound()
    {
        Instance.PlaySound(OnPortal);
    }

    public void PlayOnLadderSound()
    {
        Instance.PlaySound(OnLadder);
    }

    #endregion

    #region Music & Ambience

    public void SwitchToMusic()
    {
        // The random sounds are stopped and the flag cleared first, so no further random
        // environment sound is scheduled during the music.
        Instance.StopRandomSounds();
        _isPlayingAmbience = false;
        Instance.PlayMusic();
        Instance.FadeInMusic();
        // Ambience stops, and PlayAmbience starts a fresh loop when _isPlayingAmbience is false.
        Instance.FadeOutAmbience();
    }

    public void SwitchToAmbience()
    {
        // Coming from music, the flag is still false when PlayAmbience runs, so a new ambience
        // loop starts; the flag is set only afterwards. The random-sounds coroutine waits one
        // second before reading the flag, and by then it is true.
        Instance.PlayAmbience();
        Instance.FadeOutMusic();
        Instance.FadeInAmbience();

        _isPlayingAmbience = true;
    }

    public void PlayMusic()
    {
        if (!_hasMusicStarted)
        {
            // First call starts the clip; later calls resume the Music group, which FadeOutMusic
            // paused.
            DeAudioManager.Play(Music.Clip);
            _hasMusicStarted = true;
            return;
        }
        DeAudioManager.Resume(DeAudioGroupId.Music);
    }

    public void PlayAmbience()
    {
        // When ambience is already active, the loop keeps running and only the random-sounds
        // coroutine is restarted.
        if (!_isPlayingAmbience)
        {
            Sound ambience = null;
            switch (UserDataManager.CurrentLevelEnvironment)
            {
                case LevelEnvironmentEnum.SwimmingPool:
                    ambience = AmbiencePool;
                    break;
                case LevelEnvironmentEnum.River:
                    ambience = AmbienceRiver;
                    break;
                case LevelEnvironmentEnum.Sea:
                    ambience = AmbienceSea;
                    break;
            }
            Instance.PlayAmbienceLoopFromRandomPosition(ambience);
        }
        Instance.StopRandomSounds();
        // Random environment sounds restart on every call, after any earlier coroutine is stopped.
        _randomSoundsCoroutine = StartCoroutine(Instance.PlayRandomSounds());
    }

    private void StopRandomSounds()
    {
        if (_randomSoundsCoroutine != null)
        {
            StopCoroutine(_randomSoundsCoroutine);
        }
    }

    #endregion

    #region Coroutines

    private IEnumerator PlayRandomSounds()
    {
        // The one-second delay lets the caller set the ambience flag before the loop checks it.
        yield return new WaitForSeconds(1);
        while (_isPlayingAmbience)
        {
            Sound[] randomSoundsEnvironnment = null;
            // Chapter at the start of this pass; if it changes during the wait, the coroutine ends
            // instead of playing the sound.
            var chapterNb = UserDataManager.CurrentChapter;
            switch (UserDataManager.CurrentLevelEnvironment)
            {
                case LevelEnvironmentEnum.SwimmingPool:
                    randomSoundsEnvironnment = RandomPoolSounds;
                    break;
                case LevelEnvironmentEnum.River:
                    randomSoundsEnvironnment = RandomRiverSounds;
                    break;
                case LevelEnvironmentEnum.Sea:
                    randomSoundsEnvironnment = RandomSeaSounds;
                    break;
            }
            // An empty array for the current environment ends the coroutine at once.
            if (randomSoundsEnvironnment.Length != 0)
            {
                var waitingTime = Random.Range(RandomSoundsMinFrequency, RandomSoundsMaxFrequency);
                yield return new WaitForSeconds(waitingTime);
                if (_isPlayingAmbience && chapterNb == UserDataManager.CurrentChapter)
                {
                    var randomIndex = Random.Range(0, randomSoundsEnvironnment.Length);
                    var randomSound = randomSoundsEnvironnment[randomIndex];
                    PlaySound(randomSound);
                    // Waiting for the clip's length keeps random sounds from overlapping each
                    // other. With bounds of 10 and 20 and a 3 s clip, sounds start 13 to 23 s
                    // apart.
                    yield return new WaitForSeconds(randomSound.Clip.clip.length);
                }
                else
                {
                    yield break;
                }
            }
            else
            {
                yield break;
            }
        }
    }

    #endregion

    #region DeAudio

    public void StopAll()
    {
        DeAudioManager.Stop();
    }

    public void StopAllSounds()
    {
        DeAudioManager.Stop(DeAudioGroupId.FX);
    }

    public void StopAllMusic()
    {
        DeAudioManager.Stop(DeAudioGroupId.Music);
    }

    public void FadeInMusic()
    {
        // The group is muted first so the fade always starts from silence; music rises to its
        // saved volume over 2 s, and ambience does the same over 3 s.
        DeAudioManager.SetVolume(DeAudioGroupId.Music, 0);
        DeAudioManager.FadeTo(DeAudioGroupId.Music, UserDataManager.UserPreferences.MusicVolume, 2, true);
    }

    public void FadeInAmbience()
    {
        DeAudioManager.SetVolume(DeAudioGroupId.Ambient, 0);
        DeAudioManager.FadeTo(DeAudioGroupId.Ambient, UserDataManager.UserPreferences.AmbienceVolume, 3, true);
    }

    public void FadeOutMusic()
    {
        // Music pauses after its 3.5 s fade, which is why PlayMusic resumes it afterwards.
        DeAudioManager.FadeOut(DeAudioGroupId.Music, 3.5f, true, FadeBehaviour.Pause);
    }

    public void FadeOutAmbience()
    {
        // Ambience is stopped rather than paused after its 1 s fade, so the next PlayAmbience
        // starts it again from a new random position.
        DeAudioManager.FadeOut(DeAudioGroupId.Ambient, 1f, true, FadeBehaviour.Stop);
    }

    public void SetSoundVolume(float volume)
    {
        // Initializing here lets a volume be set even when Awake's initialization has not run; all
        // three setters share this check.
        if (!_isInitialized)
        {
            DeAudioManager.Init(LibraryName);
            _isInitialized = true;
        }
        DeAudioManager.SetVolume(DeAudioGroupId.FX, volume);
    }

    public void SetMusicVolume(float volume)
    {
        if (!_isInitialized)
        {
            DeAudioManager.Init(LibraryName);
            _isInitialized = true;
        }

        DeAudioManager.SetVolume(DeAudioGroupId.Music, volume);
    }

    public void SetAmbienceVolume(float volume)
    {
        if (!_isInitialized)
        {
            DeAudioManager.Init(LibraryName);
            _isInitialized = true;
        }
        DeAudioManager.SetVolume(DeAudioGroupId.Ambient, volume);
    }

    #endregion

    #region Private

    /// <summary>
    /// Rejects a missing Sound or clip with a warning, and skips a locked Sound unless skipIfLocked
    /// is false. It then chooses the pitch, plays at the clip's volume, and locks the Sound until a
    /// scheduled unlock. Random variation is centred on the clip pitch: pitch 1 with variation 0.2
    /// gives a value between 0.9 and 1.1.
    /// </summary>
    private void PlaySound(Sound sound, float? fixedPitch = null, bool skipIfLocked = true)
    {
        if (sound == null || sound.Clip == null)
        {
            DebugHelper.LogWarning("sound is null");
            return;
        }
        if (!sound.IsLocked || !skipIfLocked)
        {
            float pitch;
            if (fixedPitch != null)
            {
                pitch = fixedPitch.Value;
            }
            else
            {
                pitch = sound.Clip.pitch;
                if (sound.PitchVariation > 0)
                {
                    pitch += Random.Range(-sound.PitchVariation / 2, sound.PitchVariation / 2);
                }
            }
            var volume = sound.Clip.volume;
            DeAudioManager.Play(sound.Clip, volume, pitch);

            // A single-instance Sound stays locked for its whole clip, so it never overlaps
            // itself; any other Sound uses its own LockDuration.
            var lockDuration = sound.SingleInstance ? sound.Clip.clip.length : sound.LockDuration;
            StartCoroutine(Instance.UnlockSoundAfterDuration(sound, lockDuration));

            // The lock is set after the unlock coroutine starts. That coroutine's first wait keeps
            // it from clearing the flag before this line runs.
            sound.IsLocked = true;
        }
    }

    private void PlayAmbienceLoopFromRandomPosition(Sound sound)
    {
        if (sound == null || sound.Clip == null)
        {
            DebugHelper.LogWarning("sound is null");
            return;
        }
        // Starting at a random point in the clip changes where the loop is first heard each time
        // ambience begins.
        var randomStartPoint = Random.Range(0, sound.Clip.clip.length);
        DeAudioManager.PlayFrom(sound.Clip, randomStartPoint, sound.Clip.volume, sound.Clip.pitch, sound.Clip.loop);
    }

    private IEnumerator DoPlaySoundAfterDelay(Sound sound, float delay)
    {
        yield return new WaitForSeconds(delay);
        Instance.PlaySound(sound);
    }

    private IEnumerator UnlockSoundAfterDuration(Sound sound, float duration)
    {
        // A null Sound ends the coroutine without waiting.
        if (sound != null)
        {
            yield return new WaitForSeconds(duration);
            sound.IsLocked = false;
        }
    }

    #endregion
}
