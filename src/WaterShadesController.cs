/*
 * Spawns short-lived circular shade sprites under ShadesContainer and animates each with DOTween:
 * it moves one local unit in a direction, grows from zero to full size, fades out and is then
 * destroyed. Shades come in bursts from DoShadeEffect. Other code can start a burst, or, when
 * Autorun is set, a coroutine begun in OnEnable fires one every 5 to 10 seconds until OnDisable
 * stops it.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
[AddComponentMenu("⧫ Valrotra Lab ⧫/Water Shades Controller")]
public class WaterShadesController: MonoBehaviour
{
    /// <summary>
    /// Shades per burst; 0 or less makes DoShadeEffect produce nothing.
    /// </summary>
    public int NbShadesOnMove = 1;

    /// <summary>
    /// Each shade's duration is scaled by a random factor in [1 - this, 1 + this]; with 0.3 and 4
    /// s, the result lies between 2.8 and 5.2 s.
    /// </summary>
    [Range(0.0f, 1)]
    public float DurationRandomFactor = .3f;

    [ConditionalHide("Autorun", HideInInspector = true)]
    public DirectionEnum AutoRunDirection = DirectionEnum.Down;

    public GameObject ShadesContainer;

    public bool Autorun;

    private Coroutine _cycleEffectCoroutine;

    
    /// <summary>
    /// When the water might become alive
    /// ex. start running effect after season transition or start running animation
    /// </summary>
    private void OnEnable()
    {
        ShadesContainer.DestroyChildren();
        if(Autorun) _cycleEffectCoroutine = StartCoroutine(CycleEffect());
    }

    /// <summary>
    /// When the water is no longer active
    /// (actually never called as is)
    /// </summary>
    private void OnDisable()
    {
        if (_cycleEffectCoroutine != null) StopCoroutine(_cycleEffectCoroutine);
    }

    /// <summary>
    /// Sets-up the shade controller from a given water shadeable item
    /// </summary>
    /// <param name="waterShadeable"> An object that is a water shadeable one</param>
    public void SetupFromIWaterShadeable(IWaterShadeable waterShadeable)
    {
    }

    private IEnumerator CycleEffect()
    {
        while(true)
        {
            yield return new WaitForSeconds(Random.Range(5.0f, 10.0f));
            // Started as its own coroutine so the wait for the next burst runs while this one
            // spawns.
            StartCoroutine(DoShadeEffect(4.0f));
        }
    }

    /// <summary>
    /// Does one time the water shade effect
    /// </summary>
    /// <param name="duration"> The duration of the effect (in seconds)</param>
    public IEnumerator DoShadeEffect(float duration = 2.0f)
    {
        // Must be run through StartCoroutine, because calling it directly only builds the iterator
        // and spawns nothing. No burst happens while the component is inactive or any needed piece
        // is missing.
        if (isActiveAndEnabled && NbShadesOnMove > 0 && ShadesContainer != null && ScriptableObjectsManager.PrefabLibrary.WaterCircleShade != null) 
        {
            for (int i = 0; i < NbShadesOnMove; ++i)
            {
                GameObject shade = Instantiate(ScriptableObjectsManager.PrefabLibrary.WaterCircleShade);
                shade.transform.SetParent(ShadesContainer.transform, false);
                DoCircleShadeEffect(shade, duration);
                // Shades are staggered by 30% of the duration, with no wait after the last: 3
                // shades of 2 s start at 0, 0.6 and 1.2 s.
                if(i < NbShadesOnMove - 1) yield return new WaitForSeconds(duration * .3f);
            }
        }
    }

    private void DoCircleShadeEffect(GameObject shade, float duration)
    {
        if (shade != null)
        {
            Vector3 direction = Vector3.down;
            // Without Autorun, shades always move down and keep the prefab's own rotation. A None
            // direction keeps down but gets a random rotation.
            if(Autorun)
            {
                switch (AutoRunDirection)
                {
                    case DirectionEnum.Up:
                        direction = Vector3.up;
                        break;

                    case DirectionEnum.Right:
                        direction = Vector3.right;
                        break;

                    case DirectionEnum.Down:
                        direction = Vector3.down;
                        break;

                    case DirectionEnum.Left:
                        direction = Vector3.left;
                        break;
                }

                // We always want its down part to face the direction
                shade.transform.localRotation = GetShadeRotation(AutoRunDirection);
            }

            float durationRandomized = duration * (1.0f + Random.Range(-DurationRandomFactor, DurationRandomFactor));

            // The target is the direction vector used as a local position, e.g. (0,-1,0) for Down.
            shade.transform.DOLocalMove(direction, durationRandomized)
                .SetEase(Ease.InOutCubic);

            SpriteRenderer sr = shade.SafeGetComponent<SpriteRenderer>(true);
            if (sr != null)
            {
                 // The fade starts 0.2 s after the move and scale tweens and has the same
                 // randomized length.
                 sr.DOFade(0.0f, durationRandomized)
                   .SetEase(Ease.InOutCubic)
                   .SetDelay(0.2f);
            }

            shade.transform.localScale = Vector3.zero;
                
            shade.transform.DOScale(1.0f, durationRandomized)
                .OnComplete(() =>
                {
                    Destroy(shade);
                });
        }
    }

    private Quaternion GetShadeRotation(DirectionEnum direction)
    {
        // Z rotations that turn the prefab's downward side toward the given direction; Down is the
        // unrotated prefab.
        switch (direction)
        {
            case DirectionEnum.Left:
                return Quaternion.Euler(0, 0, 90);

            case DirectionEnum.Right:
                return Quaternion.Euler(0, 0, -90);

            case DirectionEnum.Down:
                return Quaternion.Euler(0, 0, 0);

            case DirectionEnum.Up:
                return Quaternion.Euler(0, 0, 180);

            case DirectionEnum.None:
            default:
                return Random.rotation;
        }
    }
}
