/*
 * MonoBehaviour that now and then shows wind or sand particle effects based on the current level
 * environment. Start switches both emissions off. Only when environment effects are enabled does
 * it find the sound manager and start CycleEffect. The coroutine first waits half of
 * UpdateFrequency, then draws one random value per cycle. River levels show wind when the value is
 * below WindPercent and Sea levels show sand below SandPercent, each for its duration, while
 * swimming pool levels show nothing. Each cycle ends with a wait of UpdateFrequency. Update shows
 * or hides both particle objects every frame from the same preference.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class WeatherManager : MonoBehaviour
{
    [Tooltip("How often (every x seconds) will we randomly check for effect")]
    [Range(0.0f, 60.0f)]
    public float UpdateFrequency = 60.0f;

    /// <summary>
    /// Chance per cycle, compared against Random.value. For example, 0.25 makes about one River
    /// cycle in four windy.
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float WindPercent = 0.25f;

    [Range(0.1f, 30.0f)]
    public float WindDuration = 5.0f;

    public ParticleSystem WindParticleSystem;

    [Range(0.0f, 1.0f)]
    public float SandPercent = 0.25f;

    [Range(0.1f, 30.0f)]
    public float SandDuration = 5.0f;
    public ParticleSystem SandParticleSystem;

    #region Private variables

    private SoundManager _soundManager;
    #endregion

    /// <summary>
    /// Both particle systems must be assigned. If effects are off at Start, the cycle is not
    /// started for this object's lifetime, even if the preference is turned on later.
    /// </summary>
    void Start()
    {
        WindParticleSystem.SetEmissionEnablement(false);
        SandParticleSystem.SetEmissionEnablement(false);

        if (UserDataManager.UserPreferences.AreEnvironementEffectsEnabled)
        {
            var globalGameObjects = GameObject.FindGameObjectWithTag(ScriptableObjectsManager.Settings.GlobalControllersTag);
            // May leave _soundManager null, and the loop checks for that before playing a sound.
            _soundManager = globalGameObjects.SafeGetComponent<SoundManager>(true);
            StartCoroutine(CycleEffect());
        }
    }

    void OnDestroy()
    {
        StopCoroutine(CycleEffect());
    }


    System.Collections.IEnumerator CycleEffect() 
    {
        yield return new WaitForSeconds(UpdateFrequency/2.0f);
        // Checked only at the start of each cycle, after the waits. Turning effects off in the
        // middle of a cycle therefore lets the current wait finish.
        while (isActiveAndEnabled && UserDataManager.UserPreferences.AreEnvironementEffectsEnabled)
        {
            float rand = Random.value;

            switch (UserDataManager.CurrentLevelEnvironment)
            {
                case LevelEnvironmentEnum.River:
                    bool isWindy = rand < WindPercent;
                    WindParticleSystem.SetEmissionEnablement(isWindy);
                    if (isWindy)
                    {
                        if (_soundManager != null)
                        {
                            _soundManager.PlayWindSound();
                        }
                        // Timing example: with UpdateFrequency 60 and WindDuration 5, the first
                        // roll comes at 30 s, a windy roll shows wind until 35 s, and the next
                        // roll comes at 95 s.
                        yield return new WaitForSeconds(WindDuration);
                        WindParticleSystem.SetEmissionEnablement(false);

                    }
                    break;
                case LevelEnvironmentEnum.Sea:
                    bool isSandy = rand < SandPercent;
                    SandParticleSystem.SetEmissionEnablement(isSandy);
                    if (isSandy)
                    {
                        if (_soundManager != null)
                        {
                            // The sand effect plays the same wind sound as the River case.
                            _soundManager.PlayWindSound();
                        }
                        yield return new WaitForSeconds(SandDuration); 
                        SandParticleSystem.SetEmissionEnablement(false);
                    }
                    break;
                case LevelEnvironmentEnum.SwimmingPool:
                    break;
            }

            yield return new WaitForSeconds(UpdateFrequency);
        }
    }


    /// <summary>
    /// Runs every frame, separately from the coroutine. Turning the preference off hides both
    /// particle objects at once, even while the loop is waiting.
    /// </summary>
    void Update()
    {
        WindParticleSystem.gameObject.SetActive(UserDataManager.UserPreferences.AreEnvironementEffectsEnabled);
        SandParticleSystem.gameObject.SetActive(UserDataManager.UserPreferences.AreEnvironementEffectsEnabled);
    }
}
