/*
 * Drives a molus placed on the board. It checks its inspector settings at Start, works out which
 * tiles it can reach, and plays the throw and apply sequences as coroutines. Its position,
 * direction and sprite are read through a PoolObjectController that must be assigned from outside
 * first, and Awake caches the effect component. GetTargetableArea gives the reachable tiles and
 * CanTarget filters NPCs. DoWaitThrowAndApplyMolusOnTargets then plays DoWaitAnimationThrow and,
 * once that returns, starts every target's DoWaitReceiveMolus, while subclasses override
 * DoWaitAnimationThrow to change the throw visuals and sounds.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;

[DisallowMultipleComponent]
public class MolusBaseBehaviour : MonoBehaviour {

    #region Tuning Properties

    [Header("Molus Base Properties")]
    public MolusActivationTriggerEnum  ActivationTrigger;
    /// <summary>
    /// Selects how the molus acts for the hero. CheckRulesConsistency ties this value to
    /// NewHeroPrefab, to the effect component, to ActivationTrigger and to Radius.
    /// </summary>
    public HeroSpecificMolusActivationModeEnum HeroSpecificActivationMode;

    [Header("Throw On Targets Properties")]
    public TargettableAreaShapeEnum TargettableAreaShape;
    /// <summary>
    /// When set, GetTargetableArea drops the tiles lying behind each source tile along the source
    /// direction, and tiles level with the source stay.
    /// </summary>
    public bool Target180DegreesOnly;
    /// <summary>
    /// Passed as the extent to the GameDataHelper shape helpers. It must be at least 1 in
    /// ThrowOnTargets mode and exactly 0 in every other mode.
    /// </summary>
    public ushort   Radius;

    /// <summary>
    /// NumberOfActivation is unsigned, so the only value below 1 is 0, which is rejected, and
    /// values above 1 are allowed only with the ByPlayerManualActivation trigger.
    /// </summary>
    [Header("Manual Activation Properties")]
    public ushort NumberOfActivation = 1;

    [Header("Change Equipment Properties")]
    public GameObject NewHeroPrefab;

    /// <summary>
    /// Serialized but hidden in the inspector, so an assigned value is saved with the object. The
    /// sprite and board properties below and the throw animations all dereference it.
    /// </summary>
    [HideInInspector][SerializeField] protected PoolObjectController _poolObjectController;
    /// <summary>
    /// Cached in Awake from the same GameObject. It may be absent only when the mode is
    /// ChangeEquipmentPrefab.
    /// </summary>
    protected AbstractMolusEffectBaseBehaviour _molusEffectBehaviour;

    #endregion

    #region Public And Protected Properties

    public Sprite MolusSprite {
        get {return _poolObjectController.MolusSprite;}
    }

    /// <summary>
    /// MolusCoordinates and MolusDirection read the pool item. They serve as the single source tile
    /// and direction for non-manual triggers, and as the hero's new placement in
    /// DoWaitChangeEquipment.
    /// </summary>
    public TileCoordinates MolusCoordinates {
        get {return _poolObjectController.Item.Coordinates;}
    }

    public DirectionEnum MolusDirection {
        get {return _poolObjectController.Item.Direction;}
    }

	/// <summary>
	/// Any caller can assign it, but only this class and subclasses can read it. It must be set
	/// before the sprite, the coordinates or a throw animation are used.
	/// </summary>
	public PoolObjectController PoolObjectController {
        protected get {return _poolObjectController;}
        set {_poolObjectController = value;}
	}

    public AbstractMolusEffectBaseBehaviour MolusEffectBehaviour {
        get {return _molusEffectBehaviour;}
    }

    #endregion

    #region Unity Callbacks

    /// <summary>
    /// Awake runs before Start, so the consistency check sees the cached effect component.
    /// </summary>
    void Awake () {     
        _molusEffectBehaviour = gameObject.SafeGetComponent<AbstractMolusEffectBaseBehaviour>();
    }

    /// <summary>
    /// Clears both cached references when the component is destroyed.
    /// </summary>
    protected virtual void OnDestroy() {
        _poolObjectController = null;
        _molusEffectBehaviour = null;
    }

    /// <summary>
    /// Validation runs at Start, so a misconfigured molus throws on its first enabled frame, with
    /// its GameObject name in the message.
    /// </summary>
    void Start() {
        CheckRulesConsistency();
    }

    #endregion

    #region Rule Consistency Checking

    /// <summary>
    /// Each rule throws a plain Exception at the first violation, so only one problem is reported
    /// per run. For example, Radius 3 with mode None is rejected by the final else-if, and Radius 0
    /// with ThrowOnTargets by the inner check above it.
    /// </summary>
    protected virtual void CheckRulesConsistency() {

        // ChangeEquipmentPrefab needs the prefab instead of the effect component, and every other
        // mode needs the component cached in Awake.
        if(HeroSpecificActivationMode == HeroSpecificMolusActivationModeEnum.ChangeEquipmentPrefab) {
            if(NewHeroPrefab == null) {
                throw new Exception("RULE CONSISTENCY VIOLATION : A Molus having its HeroSpecificMolusActivationMode set to ChangeEquipmentPrefab must have a NewEquipmentPrefab. Incriminated : " + gameObject.name);
            }
        }
        else if(_molusEffectBehaviour == null) {
            throw new Exception("RULE CONSISTENCY VIOLATION : A Molus must have a MolusEffectBehaviour component, unless its HeroSpecificMolusActivationMode is set to ChangeEquipmentPrefab. Incriminated : " + gameObject.name);
        }

        if(ActivationTrigger == MolusActivationTriggerEnum.OnEncounterAnyCharacter && HeroSpecificActivationMode != HeroSpecificMolusActivationModeEnum.None) {
            throw new Exception("RULE CONSISTENCY VIOLATION : A molus having its ActivationTrigger set to OnEncounterAnyCharacter cannot have a HeroSpecificMolusActivationMode (must be set to None). Incriminated : " + gameObject.name);
        }

        if(NumberOfActivation < 1) {
            throw new Exception("RULE CONSISTENCY VIOLATION : The Number of Activation of a Molus cannot be less than 1. Incriminated : " + gameObject.name);
        }
        else if(NumberOfActivation > 1 && ActivationTrigger != MolusActivationTriggerEnum.ByPlayerManualActivation) {
            throw new Exception("RULE CONSISTENCY VIOLATION : The Number of Activation of a Molus cannot be superior to 1 if its ActivationTrigger is not set to ByPlayerManualActivation. Incriminated : " + gameObject.name);
        }

        // Radius and ThrowOnTargets go together: Radius is non-zero exactly when the mode is
        // ThrowOnTargets.
        if(Radius == 0) {
            if(HeroSpecificActivationMode == HeroSpecificMolusActivationModeEnum.ThrowOnTargets) {
                throw new Exception("RULE CONSISTENCY VIOLATION : The Radius of a Throwable Molus cannot be less than 1. Incriminated : " + gameObject.name);
            }
        }
        else if(HeroSpecificActivationMode != HeroSpecificMolusActivationModeEnum.ThrowOnTargets) {
            throw new Exception("RULE CONSISTENCY VIOLATION : The Radius of a Molus must be left to 0 if its ActivationMode is not set to ThrowOnTargets. Incriminated : " + gameObject.name);
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Runs the targets in parallel and ends once all have finished, plus one frame. An empty list
    /// just waits one frame.
    /// </summary>
    public IEnumerator DoWaitApplyMolusOnTargets(List<NPCController> targets, bool targetsAreMoving, GameView gameView) {

        List<YieldInstruction> yieldInstructions = new List<YieldInstruction>();
        foreach(NPCController npc in targets) {
            // Every coroutine is started before the first yield, so no target waits for the
            // previous one.
            yieldInstructions.Add(StartCoroutine(npc.DoWaitReceiveMolus(this, targetsAreMoving)));
	    }
        foreach(YieldInstruction yieldInstruction in yieldInstructions) {
            yield return yieldInstruction;
        }

        yield return null;
	}

    public bool CanBeActivated() {
        return true;
    }

    public IEnumerator DoWaitThrowAndApplyMolusOnTargets(TileCoordinates targetTile, List<NPCController> targets, bool targetsAreMoving,  GameView gameView) {
        // A null or empty target list counts as a miss: the animation then skips the camera zoom
        // and plays the water sound instead of the hit sound and shake.
        bool isTileEmpty = (targets == null || targets.Count == 0);

        // The throw always starts from the hero's tile and completes before any target starts
        // receiving the molus.
        yield return StartCoroutine(DoWaitAnimationThrow(gameView.GetInfo_HeroCoordinates(), targetTile, isTileEmpty, gameView)); // do the animation of throwing the molus
        yield return StartCoroutine(DoWaitApplyMolusOnTargets(targets, targetsAreMoving, gameView));
    }

    public IEnumerator DoWaitThrowMolusOnPoolObject(TileCoordinates targetTile, GameView gameView) {

        // Always plays the throw as a miss, with isTileEmpty set to true, and applies nothing to
        // anyone.
        yield return StartCoroutine(DoWaitAnimationThrow(gameView.GetInfo_HeroCoordinates(), targetTile, true, gameView)); // do the animation of throwing the molus
    }

    /// <summary>
    /// Leaves the decision to the NPC. Subclasses can override this to narrow it.
    /// </summary>
    public virtual bool CanTarget (NPCController npc) {
        return npc.CanApplyMolusEffectOfMolus(this);
    }

    /// <summary>
    /// Get targetable area coordinates from the hero's coordinates and direction. 
    /// Out param sourceSingleCoordinates may be filled with the coordinates of the source tile used to compute the targetable area (usefull for ActivationTrigger = ByPlayerManualActivation).
    /// </summary>
    public virtual List<TileCoordinates> GetTargetableArea (List<TileCoordinates> heroOccupiedTileCoordinates, DirectionEnum heroDirection, out TileCoordinates sourceSingleCoordinates) {

        // Manual activation measures from the hero, using its direction and every tile it
        // occupies. Any other trigger uses the molus's own tile and direction as a single source.
        DirectionEnum sourceDirection = ActivationTrigger == MolusActivationTriggerEnum.ByPlayerManualActivation ? heroDirection : MolusDirection;
        List<TileCoordinates> sources = ActivationTrigger == MolusActivationTriggerEnum.ByPlayerManualActivation ? heroOccupiedTileCoordinates : new List<TileCoordinates>(){MolusCoordinates};

        // With several sources, the second tile is chosen when it lies further in the hero's
        // facing direction, otherwise the first; only the first two entries are compared. For
        // example, a hero on (3,4) and (3,5) facing Up gives (3,5), and facing Down keeps (3,4).
        sourceSingleCoordinates = sources[0];
        if(sources.Count > 1) {
            switch(heroDirection) {
            case DirectionEnum.Up:
                if(sources[1].y > sources[0].y) {
                    sourceSingleCoordinates = sources[1];
                }
                break;
            case DirectionEnum.Down:
                if(sources[1].y < sources[0].y) {
                    sourceSingleCoordinates = sources[1];
                }
                break;
            case DirectionEnum.Left:
                if(sources[1].x < sources[0].x) {
                    sourceSingleCoordinates = sources[1];
                }
                break;
            case DirectionEnum.Right:
                if(sources[1].x > sources[0].x) {
                    sourceSingleCoordinates = sources[1];
                }
                break;
            }
        }
      
        List<TileCoordinates> allTargetableCoordinates = new List<TileCoordinates>();
        foreach(TileCoordinates sourceCoordinates in sources) {

            List<TileCoordinates> tempTargetableCoordinates;

            // Each shape is built around one source tile with Radius as its extent, and the
            // per-source lists are merged at the end of the loop.
            switch(TargettableAreaShape) {
            case TargettableAreaShapeEnum.Circle:
                tempTargetableCoordinates = GameDataHelper.GetCircleCoordsAround(sourceCoordinates, Radius);
                break;
            case TargettableAreaShapeEnum.Square:
                tempTargetableCoordinates = GameDataHelper.GetSquareCoordsAround(sourceCoordinates, Radius);
                break;
            // Cross joins a horizontal and a vertical line, and tiles that appear in both are
            // collapsed by the merge loop.
            case TargettableAreaShapeEnum.Cross:
                tempTargetableCoordinates = GameDataHelper.GetHorizontalCoordsAround(sourceCoordinates, Radius);
                tempTargetableCoordinates.AddRange(GameDataHelper.GetVerticalCoordsAround(sourceCoordinates, Radius));
                break;
            // DirectionLine takes a horizontal line when IsHorizontal holds for sourceDirection.
            // SideLine does the opposite and takes a horizontal line when IsVertical holds.
            case TargettableAreaShapeEnum.DirectionLine:
                if(GameDataHelper.IsHorizontal(sourceDirection)) {
                    tempTargetableCoordinates = GameDataHelper.GetHorizontalCoordsAround(sourceCoordinates, Radius);
                }
                else {
                    tempTargetableCoordinates = GameDataHelper.GetVerticalCoordsAround(sourceCoordinates, Radius);
                }
                break;
            case TargettableAreaShapeEnum.SideLine:
                if(GameDataHelper.IsVertical(sourceDirection)) {
                    tempTargetableCoordinates = GameDataHelper.GetHorizontalCoordsAround(sourceCoordinates, Radius);
                }
                else {
                    tempTargetableCoordinates = GameDataHelper.GetVerticalCoordsAround(sourceCoordinates, Radius);
                }
                break;
            default:
                // Reached only for an enum value not handled above. The message names both the
                // GameObject and the shape.
                throw new Exception("Invalid Call of GetTargetableArea on a MolusBehaviour (" + gameObject.name + ") with an invalid TargettableAreaShape :" + TargettableAreaShape);
            }

            // Remove targetable behind hero if needed
            if(Target180DegreesOnly) {
                // The cut follows sourceDirection, so for non-manual triggers it uses the molus's
                // facing. The comparisons are strict, so the source row or column is kept; facing
                // Up from y=4, for example, removes y=3 and below.
                switch(sourceDirection) {
                    case DirectionEnum.Up:
                        tempTargetableCoordinates.RemoveAll((e) => e.y < sourceCoordinates.y);
                        break;
                    case DirectionEnum.Down:
                        tempTargetableCoordinates.RemoveAll((e) => e.y > sourceCoordinates.y);
                        break;
                    case DirectionEnum.Right:
                        tempTargetableCoordinates.RemoveAll((e) => e.x < sourceCoordinates.x);
                        break;
                    case DirectionEnum.Left:
                        tempTargetableCoordinates.RemoveAll((e) => e.x > sourceCoordinates.x);
                        break;
                }
            }

            // Merges by TileCoordinates equality, so tiles shared by the areas of two hero tiles
            // appear once, in first-seen order.
            foreach(TileCoordinates coordinates in tempTargetableCoordinates) {
                if(!allTargetableCoordinates.Contains(coordinates)) {
                    allTargetableCoordinates.Add(coordinates);
                }
            }

        }
        return allTargetableCoordinates;
	}

    #endregion

    #region Internal Methods

    /// <summary>
    /// Animation of the molus when thrown by the hero. By default : The normal depiction of a throw, overwrite at will.
    /// </summary>
    protected virtual IEnumerator DoWaitAnimationThrow(TileCoordinates sourceCoordinates, TileCoordinates targetCoordinates, bool isTileEmpty, GameView gameView) {
        // Builds a temporary trail showing the molus sprite, and its DOTween tweens keep running
        // after this coroutine ends. With a total of 1.0 s and a fade of 0.3 s, the trail fades in
        // over 0–0.3 and moves over 0–1.0. It scales to 1.1 by 0.5, to 0.7 by 0.7, to 1.0 by 0.85
        // and to 0.5 by 1.0, then fades out over 0.7–1.0 and is destroyed. The scale segments have
        // positive length only when the fade is at most half of the total.
        GameObject spriteGO = Instantiate(ScriptableObjectsManager.PrefabLibrary.ThrowableDefaultTrail);
        spriteGO.name = _poolObjectController.name + " trail";

        SpriteRenderer spriteRenderer = spriteGO.GetComponentInChildren<SpriteRenderer>();
        spriteRenderer.sprite = _poolObjectController.MolusSprite;
        spriteGO.transform.localScale = new Vector3(0.5f * AssetBundlesManager.ScaleFactor, 0.5f, 1f);

        Vector3 sourcePosition = GameDataHelper.GetPositionFromTileCoordinates(sourceCoordinates);
        spriteGO.transform.position = sourcePosition;

        gameView.SoundManager.PlayThrowSound();

        Vector3 targetPosition = GameDataHelper.GetPositionFromTileCoordinates(targetCoordinates);

        float totalDuration = ScriptableObjectsManager.Settings.AnimationThrowMolusDuration;
        float fadeDuration = ScriptableObjectsManager.Settings.AnimationThrowMolusFadeDuration;
        // This coroutine resumes its caller at this moment, before the fade-out, while the trail
        // is still visible.
        float waitBeforeFadeDuration = totalDuration - fadeDuration;

        // The camera zoom runs only on a hit; it runs alongside the trail and is not awaited.
        if(!isTileEmpty) {
            StartCoroutine(gameView.DoWaitZoomCameraTo(targetPosition, 0.3f, 0.9f, fadeDuration));
        }

        spriteRenderer.DOFade(1, fadeDuration).SetEase(Ease.InCubic);
        spriteGO.transform.DOMove(targetPosition, totalDuration);
        spriteGO.transform.DOScale(AssetBundlesManager.ScaleFactor * (1.1f), totalDuration/2);
        spriteGO.transform.DOScale(AssetBundlesManager.ScaleFactor * (0.7f), (totalDuration/2-fadeDuration)).SetDelay(totalDuration/2);
        spriteGO.transform.DOScale(AssetBundlesManager.ScaleFactor * (1.0f), fadeDuration/2).SetDelay(waitBeforeFadeDuration);
        spriteGO.transform.DOScale(AssetBundlesManager.ScaleFactor * (0.5f), fadeDuration/2).SetDelay(waitBeforeFadeDuration + fadeDuration/2);
        // Destroying the trail in OnComplete ties its lifetime to the last tween rather than to
        // this coroutine.
        spriteRenderer.DOFade(0, fadeDuration).SetDelay(waitBeforeFadeDuration).SetEase(Ease.OutCubic).OnComplete(()=> {
            Destroy(spriteGO);
        });

        yield return new WaitForSeconds(waitBeforeFadeDuration);
        // A miss plays the water sound. A hit plays the hit sound, shakes the game zone and starts
        // returning the camera over 2 s, and none of these is awaited.
        if(isTileEmpty) {
            gameView.SoundManager.PlayThrowOnWaterSound();
        }
        else {
            gameView.SoundManager.PlayNPCHitSound(1);
            StartCoroutine(gameView.DoAnimationShakeGameZone());
            StartCoroutine(gameView.DoWaitMoveCameraBackToSavedSettings(2f));
        }
    }

    /// <summary>
    /// Change prefab the equipment of the hero. Overwrite if needed. 
    /// </summary>
    public virtual IEnumerator DoWaitChangeEquipment(HeroController target, GameView gameView) {
        // Places the new hero prefab at the molus's own tile and direction, then waits one frame.
        // NewHeroPrefab is guaranteed by the checks only in ChangeEquipmentPrefab mode.
        target.UpdatePrefabAtNewCoordinatesAndDirection(NewHeroPrefab, MolusCoordinates, MolusDirection);
        yield return null;
    }

    #endregion

}
