/*
 * Shows effects on a character's sprite. Freeze adds a FrozenEffect component to ReceiverSprite,
 * turns off any WaterShadesController on this object and plays a sound. Speed spawns a particle
 * prefab under the sprite and plays its sound. Each Withdraw method undoes its Apply and does
 * nothing if there is nothing to remove. Start checks that ReceiverSprite exists and has a
 * SpriteRenderer.
 */
using UnityEngine;

public abstract class AbstractMolusEffectReceiverBaseVisualBehaviour : MonoBehaviour
{
    [TooltipAttribute("Sprite on which effects will apply")]
    public GameObject ReceiverSprite;
    public Color FrozenEffectColor = new Color(1f, 0.25f, 0.1f, 0.85f);

    /// <summary>
    /// Set by the freeze apply; subclasses call Apply on it with FrozenEffectColor right after the
    /// base method.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected FrozenEffect _effectFreezeOnReceiver;
    [HideInInspector]
    [SerializeField]
    protected GameObject _speedParticleSystem;

    protected virtual void OnDestroy()
    {
        ReceiverSprite = null;
        // The particle object is a child of the sprite and is destroyed here too, so it goes along
        // with this component.
        if (_speedParticleSystem != null)
        {
            Destroy(_speedParticleSystem);
            _speedParticleSystem = null;
        }
    }

    private void Start()
    {
        CheckRulesConsistency();
    }

    protected virtual void CheckRulesConsistency()
    {
        if (ReceiverSprite == null || !ReceiverSprite.HasComponent<SpriteRenderer>())
        {
            throw new System.Exception("RULE CONSISTENCY VIOLATION : A MolusEffectReceiverBehaviour cannot have a NULL ReceiverSprite or a ReceiverSprite without SpriteRenderer component. Incriminated :" + this.gameObject.name);
        }
    }

    public virtual void ApplyVisualEffectFreezeOnReceiver(GameView gameView)
    {
        // The withdraw method later removes the component held in this field.
        _effectFreezeOnReceiver = ReceiverSprite.AddComponent<FrozenEffect>();

        WaterShadesController waterShadesController = gameObject.SafeGetComponent<WaterShadesController>(false);
        if (waterShadesController != null)
        {
            waterShadesController.enabled = false;
        }

        // gameView must be non-null because SoundManager is read from it.
        gameView.SoundManager.PlayFreezeSound();
    }

    public virtual void WithdrawVisualEffectFreezeFromReceiver()
    {
        if (_effectFreezeOnReceiver != null)
        {
            // Withdraw runs while the component still exists; DestroyImmediate then removes it at
            // once rather than at the end of the frame as Destroy would.
            _effectFreezeOnReceiver.Withdraw();

            DestroyImmediate(_effectFreezeOnReceiver);
            _effectFreezeOnReceiver = null;
        }

        // Shading is turned back on when the freeze is withdrawn.
        WaterShadesController waterShadesController = gameObject.SafeGetComponent<WaterShadesController>(true);
        if (waterShadesController != null)
        {
            waterShadesController.enabled = true;
        }
    }

    public virtual void ApplyVisualEffectSpeedOnReceiver(GameView gameView)
    {
        _speedParticleSystem = Instantiate(ScriptableObjectsManager.PrefabLibrary.SpeedParticleSystem);
        // Passing false keeps the prefab's local position, rotation and scale relative to the
        // sprite instead of its world placement.
        _speedParticleSystem.transform.SetParent(ReceiverSprite.transform, false);

        gameView.SoundManager.PlaySpeedBoostSound();
    }

    public virtual void WithdrawVisualEffectSpeedFromReceiver()
    {
        if(_speedParticleSystem != null)
        {
            Destroy(_speedParticleSystem);
            _speedParticleSystem = null;
        }
    }

    /// <summary>
    /// Does nothing by default; subclasses can override it to react to a size change.
    /// </summary>
    public virtual void ApplyVisualEffectSizeChangedOnReceiver(GameView gameView)
    {

    }
}
