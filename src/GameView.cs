/*
 * Drives the on-screen side of a level: it empties and fills the pool layers, places item game
 * objects on those layers, moves and zooms the main camera with tweens, and plays feedback such as
 * shakes, drowning particles, sounds and a tutorial arrow. Level, pool and hero state come from
 * the GameManager on the same object, fetched in Awake, so Awake has to run before the other
 * methods. The camera coroutines share a moving flag and a saved position and zoom; the enter-pool
 * and zoom calls write the saved values and the move-back call returns to them. Tile selection
 * keeps the highlighted area, its targetable subset and a cursor object alive from
 * StartHighlightSelectableTilesArea, through AttemptMoveTargetableTileSelection, until
 * DoWaitStopHighlightArea.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using DG.Tweening;
using Rewired;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class GameView : MonoBehaviour
{
  [Header("Objects")]
  public GameObject GameZone;
  public GameObject Background;

  [Header("Pool Layers")]
  public GameObject WaterLayer;
  public GameObject LevelLayer;
  public GameObject PoolLayer;
  public GameObject SelectableTilesLayer;
  public GameObject CheckPointLayer;

  [Header("External")]
  public GameObject GlobalControllers;

  [Header("Prefabs and sprites")]
  public GameObject SelectableTilePrefab;
  public Sprite SelectedSprite;
  public GameObject SpriteOverallPrefab;
  public Sprite BagIsFullSprite;

  private GameManager _gameManager;
  private SoundManager _soundManager;
  private ShadowController _shadowController;

  /// <summary>
  /// Set when a camera move starts and cleared only by that move's position tween completing; while
  /// it is true, non-forced moves and zooms are skipped entirely.
  /// </summary>
  private bool _isMovingCamera = false;

  /// <summary>
  /// Written by DoWaitEnterCurrentPool, by DoWaitZoomCameraTo, and by moves that finish with
  /// saveOnComplete; read back by DoWaitMoveCameraBackToSavedSettings.
  /// </summary>
  private Vector3 _savedCameraPosition;
  private float _savedCameraZoom;

  private GameObject _tutorialArrow;
  /// <summary>
  /// Set by HideMoveTutorialArrow and never reset in this class, so once hidden, later display
  /// calls also skip the arrow.
  /// </summary>
  private bool _isMoveTutorialArrowHidden;

  /// <summary>
  /// The area list exactly as passed in, hero tiles included; it holds the caller's own list, so
  /// clearing it in DoWaitStopHighlightArea empties the caller's list too.
  /// </summary>
  private List<TileCoordinates> _selectableTilesArea;
  private GameObject _selectableTileSelection;
  public List<TileCoordinates> TargetableTiles { get; private set; } // tiles of the selectable area not occupied by the hero (read-only)
  /// <summary>
  /// Tile under the selection cursor, or null when no cursor is shown.
  /// </summary>
  public TileCoordinates SelectableTileSelectionCoords { get; private set; }

  /// <summary>
  /// Resolved lazily: if GlobalControllers is unassigned it is first found by tag, then the
  /// SoundManager is fetched and cached; a null result is looked up again on the next access.
  /// </summary>
  public SoundManager SoundManager
  {
    get
    {
      if (_soundManager == null)
      {
        if (GlobalControllers == null)
        {
          GlobalControllers = GameObject.FindGameObjectWithTag(ScriptableObjectsManager.Settings.GlobalControllersTag);
        }

        _soundManager = GlobalControllers.SafeGetComponent<SoundManager>();
      }

      return _soundManager;
    }
  }

  #region MONO METHODS

  /// <summary>
  /// Uses the inspector-assigned GlobalControllers directly, without the tag lookup the
  /// SoundManager getter does, and hands this view to the SettingsManager when one is found.
  /// </summary>
  private void Awake()
  {
    _gameManager = this.gameObject.SafeGetComponent<GameManager>();
    _shadowController = this.gameObject.SafeGetComponent<ShadowController>();

    var settingsManager = GlobalControllers.SafeGetComponent<SettingsManager>();

    if (settingsManager != null)
    {
      settingsManager.SetGameView(this);
    }
  }

  #endregion

  #region INIT

  /// <summary>
  /// Does nothing until a level with pools is loaded; otherwise empties all five layers and snaps
  /// the camera, without tweening, to the level's starting position and zoom.
  /// </summary>
  public void ResetCurrentLevel()
  {
    if (_gameManager.Level == null || _gameManager.Level.Pools == null)
    {
      return;
    }

    LevelLayer.DestroyChildren();
    WaterLayer.DestroyChildren();
    PoolLayer.DestroyChildren();
    SelectableTilesLayer.DestroyChildren();
    CheckPointLayer.DestroyChildren();

    InitCamera(_gameManager.Level.CameraInitialPos, _gameManager.Level.CameraInitialZoomLevel);
  }

  /// <summary>
  /// Waits as long as the pool-change camera move lasts before turning off the left pool's water
  /// effects, so they stay visible while the camera travels away.
  /// </summary>
  public IEnumerator DoWaitExitPool(int poolId)
  {
    yield return new WaitForSeconds(ScriptableObjectsManager.Settings.ChangePoolCameraMovementDuration);

    SetWaterEffectsEnablement(false, _gameManager.GetWaterControllersFromPool(poolId));
  }

  #endregion

  #region EFFECTS

  /// <summary>
  /// The target is stored as the saved view before the move begins, so a move back requested
  /// mid-transition heads for the new pool rather than the old one.
  /// </summary>
  public IEnumerator DoWaitEnterCurrentPool(Vector2 cameraPos, float cameraZoomLevel)
  {
    _savedCameraPosition = cameraPos;
    _savedCameraZoom = cameraZoomLevel;

    // Forced so it replaces any running move; saveOnComplete then overwrites the saved values with
    // the camera's actual final state. The coroutine is started before the effects are switched,
    // so effects follow user preferences at once rather than after the move.
    YieldInstruction moveCameraCoroutine = StartCoroutine(DoWaitMoveCamera(cameraPos, cameraZoomLevel, ScriptableObjectsManager.Settings.ChangePoolCameraMovementDuration, true, true));

    SetCurrentPoolWaterEffectsEnablement(UserDataManager.UserPreferences.AreWaterEffectsEnabled);
    SetEnvironementEffectsEnablement(UserDataManager.UserPreferences.AreEnvironementEffectsEnabled);

    yield return moveCameraCoroutine;
  }

  /// <summary>
  /// A null list is a no-op.
  /// </summary>
  private void SetWaterEffectsEnablement(bool isEnabled, List<WaterController> waterControllers)
  {
    if (waterControllers != null)
    {
      foreach (var waterController in waterControllers)
      {
        waterController.SetWaterEffectsEnablement(isEnabled);
      }
    }
  }

  public void SetCurrentPoolWaterEffectsEnablement(bool isEnabled)
  {
    SetWaterEffectsEnablement(isEnabled, _gameManager.GetWaterControllersFromPool(_gameManager.CurrentPoolId));
  }

  /// <summary>
  /// Looks only at direct children of PoolLayer: each child's WindEffect is toggled, and its first
  /// child is shown or hidden only when tagged as a shadow; shadows at other child positions are
  /// not touched.
  /// </summary>
  public void SetEnvironementEffectsEnablement(bool isEnabled)
  {
    foreach (Transform item in PoolLayer.transform)
    {
      // pool item wind effect
      WindEffect windEffect = item.gameObject.SafeGetComponent<WindEffect>(false);

      if (windEffect != null)
      {
        windEffect.enabled = isEnabled;
      }
      
      // pool item shadow
      if (item.childCount > 0)
      {
        GameObject childShadow = item.GetChild(0).gameObject;

        if (childShadow != null)
        {
          if (childShadow.tag == ScriptableObjectsManager.Settings.ShadowTag)
          {
            childShadow.SetActive(isEnabled);
          }
        }
      }
    }
  }

  /// <summary>
  /// The arrow appears one second later, parented to the hero's transform, and fades in from fully
  /// transparent over one second.
  /// </summary>
  public IEnumerator DoDisplayMoveTutorialArrow()
  {
    yield return new WaitForSeconds(1f);

    // A hide asked for during the wait leaves the arrow out.
    if (_isMoveTutorialArrowHidden)
    {
      yield break;
    }

    _tutorialArrow = Instantiate(ScriptableObjectsManager.PrefabLibrary.TutorialArrow);
    _tutorialArrow.transform.SetParent(_gameManager.HeroController.GlobalTransform);

    SpriteRenderer spriteRenderer = _tutorialArrow.SafeGetComponent<SpriteRenderer>();

    if (spriteRenderer != null)
    {
      spriteRenderer.SetAlpha(0f);
      spriteRenderer.DOFade(1f, 1f);
    }
  }

  public void HideMoveTutorialArrow()
  {
    // Setting the flag first lets a display coroutine still in its one-second wait skip creating
    // the arrow.
    _isMoveTutorialArrowHidden = true;
    if (_tutorialArrow == null)
    {
      return;
    }

    SpriteRenderer spriteRenderer = _tutorialArrow.SafeGetComponent<SpriteRenderer>(false);

    if (spriteRenderer != null)
    {
      // Kills a fade-in that may still be running so it cannot override the fade-out; the arrow is
      // deactivated, not destroyed, once it is invisible.
      spriteRenderer.DOKill();
      spriteRenderer.DOFade(0f, 1.5f).OnComplete(() => _tutorialArrow.SetActive(false));
    }
    else
    {
      // Without a SpriteRenderer, the first Image in the arrow's hierarchy fades quickly and the
      // object stays active.
      Image image = _tutorialArrow.GetComponentInChildren<Image>();

      if (image != null)
      {
        image.DOKill();
        image.DOFade(0f, 0.2f);
      }
    }
  }

  /// <summary>
  /// orthographicSize is half the visible height, so the view is 2 × zoom high and height × aspect
  /// wide; the background is stretched to fill it. Example: zoom 5 on 1920×1080 gives 10 × 17.78
  /// units, so a 4×2-unit sprite gets scale (4.44, 5).
  /// </summary>
  private void InitCamera(Vector2 cameraPos, float cameraZoomLevel)
  {
    Camera.main.transform.position = cameraPos;
    Camera.main.orthographicSize = cameraZoomLevel;

    SpriteRenderer background = Background.SafeGetComponent<SpriteRenderer>();

    if (background != null && background.sprite != null)
    {
      float cameraHeight = cameraZoomLevel * 2;
      float cameraWidth = cameraHeight / Screen.height * Screen.width;

      Background.transform.localScale = new Vector3(cameraWidth / (background.sprite.bounds.size.x), cameraHeight / (background.sprite.bounds.size.y), 1);
    }
  }

  /// <summary>
  /// Position and size tween in parallel over the same duration. When another move is running and
  /// forceMove is false, the coroutine ends at once without moving.
  /// </summary>
  private IEnumerator DoWaitMoveCamera(Vector2 cameraPos, float cameraZoomLevel, float duration = 4f, bool saveOnComplete = false, bool forceMove = false)
  {
    if (forceMove || !_isMovingCamera)
    {
      _isMovingCamera = true;

      // Renders every frame during the move; the completion callback drops back to every second
      // frame.
      OnDemandRendering.renderFrameInterval = 1;

      // Existing camera tweens are killed without completing, so their callbacks do not run; the
      // new position tween's callback is what clears the moving flag.
      Camera.main.transform.DOKill();
      Camera.main.DOKill();

      Tween camTween = Camera.main.transform.DOMove(cameraPos, duration).SetEase(ScriptableObjectsManager.Settings.CameraMovementEasing).OnComplete(() =>
      {
        _isMovingCamera = false;
        OnDemandRendering.renderFrameInterval = 2;

        if (saveOnComplete)
        {
          _savedCameraPosition = Camera.main.transform.position;
          _savedCameraZoom = Camera.main.orthographicSize;
        }
      });

      Tween sizeTween = Camera.main.DOOrthoSize(cameraZoomLevel, duration).SetEase(ScriptableObjectsManager.Settings.CameraZoomEasing);

      // Both tweens share the duration, so waiting on the position tween first and then the size
      // tween ends when both are done.
      yield return camTween.WaitForCompletion();
      yield return sizeTween.WaitForCompletion();
    }
  }

  /// <summary>
  /// Records the current view as the saved one, then targets a point posLerpPercent of the way
  /// toward pos with the zoom scaled by zoomPercent. Example: camera at (0,0), size 10, pos (10,5),
  /// defaults give target (2,1), size 8.5. When skipped, the saved view is left unchanged.
  /// </summary>
  public IEnumerator DoWaitZoomCameraTo(Vector2 pos, float posLerpPercent = 0.2f, float zoomPercent = 0.85f, float duration = 6f, bool forceMove = false)
  {
    if (forceMove || !_isMovingCamera)
    {
      // save camera params
      _savedCameraPosition = Camera.main.transform.position;

      Vector2 cameraPos = Vector2.Lerp(_savedCameraPosition, pos, posLerpPercent);

      _savedCameraZoom = Camera.main.orthographicSize;
      var cameraZoomLevel = _savedCameraZoom * zoomPercent;

      // saveOnComplete stays false, so the saved values remain the pre-zoom view for the move
      // back.
      yield return StartCoroutine(DoWaitMoveCamera(cameraPos, cameraZoomLevel, duration, forceMove: forceMove));
    }

    yield return true;
  }

  /// <summary>
  /// Always forced, so it interrupts any zoom in progress to return to the saved view.
  /// </summary>
  public IEnumerator DoWaitMoveCameraBackToSavedSettings(float duration = 2f)
  {
    yield return StartCoroutine(DoWaitMoveCamera(_savedCameraPosition, _savedCameraZoom, duration, forceMove: true));
  }

  #endregion

  #region PUBLIC METHODS

  /// <summary>
  /// Unlisted enum values give null.
  /// </summary>
  public Transform GetLayerTransform(PoolLayerEnum layer)
  {
    switch (layer)
    {
      case PoolLayerEnum.Water:
        return WaterLayer.transform;

      case PoolLayerEnum.Level:
        return LevelLayer.transform;

      case PoolLayerEnum.Pool:
        return PoolLayer.transform;

      case PoolLayerEnum.SelectableTiles:
        return SelectableTilesLayer.transform;

      case PoolLayerEnum.CheckPoint:
        return CheckPointLayer.transform;

      default:
        return null;
    }
  }

  /// <summary>
  /// Starts from an empty GameObject; the controller's InstanciateAndSetup receives this view and
  /// is left to build its visuals and place itself.
  /// </summary>
  public T SetupControlledItem<T, K>(K tiledItem) where T: GenericTiledItemController<K> where K: TiledItem
  {
    GameObject go = new GameObject();

    T gameController = go.AddComponent<T>();
   
    gameController.InstanciateAndSetup(tiledItem, this);

    return gameController;
  }

  /// <summary>
  /// The instance takes the prefab's name so it does not carry Unity's "(Clone)" suffix.
  /// </summary>
  public void SetupUncontrolledItem<T>(T item, PoolLayerEnum layer) where T: BaseItem
  {
    GameObject prefab = item.Entity.Prefab;
    GameObject go = Instantiate(prefab);
    go.name = prefab.name;

    SetupUncontrolledItemGameObject(go, item, layer);
  }

  /// <summary>
  /// Same as SetupUncontrolledItem, but also returns the pop behaviour found on the instance's
  /// root.
  /// </summary>
  public AbstractBasePopVisualBehaviour SetupPopableUncontrolledItem<T>(T item, PoolLayerEnum layer) where T: BaseItem
  {
    GameObject prefab = item.Entity.Prefab;
    GameObject go = Instantiate(prefab);
    go.name = prefab.name;
    SetupUncontrolledItemGameObject(go, item, layer);
    return go.SafeGetComponent<AbstractBasePopVisualBehaviour>();
  }

  /// <summary>
  /// The sprite is loaded by the item's SpriteName from the asset bundle named in settings and
  /// assigned to the SpriteRenderer on the instance's root, along with its sorting order; a
  /// SpriteShadow there, if any, is linked to the shared ShadowController.
  /// </summary>
  private void SetupUncontrolledItemGameObject<T>(GameObject go, T item, PoolLayerEnum layer) where T: BaseItem
  {
    go.transform.SetParent(GetLayerTransform(layer));

    Sprite mainSprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(item.SpriteName);

    SpriteRenderer spriteRenderer = go.SafeGetComponent<SpriteRenderer>(false);
    spriteRenderer.sprite = mainSprite;
    spriteRenderer.sortingOrder = item.SortingOrder;
    // add shadow
    SpriteShadow shadow = go.SafeGetComponent<SpriteShadow>(false);

    if (shadow != null)
    {
      shadow.Setup(_shadowController, false);
    }

    // set transform
    if (item is TiledItem)
    {
      TiledItem tiledItem = item as TiledItem;
      
      go.transform.localPosition = GameDataHelper.GetPositionFromTiledItem(tiledItem);

      go.transform.localScale = new Vector3 (tiledItem.IsFlipped ? -1 : 1, 1f);
      go.transform.rotation = GameDataHelper.GetDefaultRotationFromDirection(tiledItem.Direction);
    }
    else
    {
      FreeItem freeItem = item as FreeItem;

      go.transform.position = freeItem.Position;
      go.transform.localScale = freeItem.Scale;
      go.transform.localRotation = Quaternion.Euler(0f, 0f, freeItem.RotationAngle);
      spriteRenderer.flipX = freeItem.IsFlippedX;
      spriteRenderer.flipY = freeItem.IsFlippedY;
    }

    // Whatever scale was set is then multiplied on x and y by the bundle's scale factor. Example:
    // a flipped tiled item with factor 0.5 ends at (-0.5, 0.5).
    Vector3 localScale = go.transform.localScale;
    localScale = new Vector3(localScale.x * AssetBundlesManager.ScaleFactor, localScale.y * AssetBundlesManager.ScaleFactor, localScale.z);
    go.transform.localScale = localScale;
  }

  public PoolObjectController EmitPoolObject(PoolObject poolObject)
  {
    // The new controller is added to the current pool's entry in FloatingObjectControllers.
    PoolObjectController poolObjectController = SetupControlledItem<PoolObjectController, PoolObject>(poolObject);
    _gameManager.FloatingObjectControllers[_gameManager.CurrentPoolId].Add(poolObjectController);

    return poolObjectController;
  }

  public Boolean GetInfo_IsHero(CharacterBaseController characterToCompare)
  {
    // Reference comparison with the hero controller.
    return characterToCompare == _gameManager.HeroController;
  }

  public TileCoordinates GetInfo_HeroCoordinates()
  {
    return _gameManager.HeroController.Item.Coordinates;
  }

  #endregion

  #region UI and GameZone animations

  /// <summary>
  /// Shakes GameZone for 0.5 s with vibrato 10, using the settings force on x and y, then eases it
  /// back to the world origin in 0.1 s; a force of zero skips the shake. Player 0's joysticks that
  /// can vibrate rumble motor 0 at 0.25 for 0.15 s. The coroutine finishes after one frame.
  /// </summary>
  public IEnumerator DoAnimationShakeGameZone()
  {
    if (GameZone != null)
    {
      float shakeForce = ScriptableObjectsManager.Settings.GameZoneShakeForce;

      if (shakeForce > 0f)
      {
        GameZone.transform.DOKill();
        GameZone.transform.DOShakePosition(0.5f, new Vector3(shakeForce, shakeForce, 0f), 10).OnComplete(() => { GameZone.transform.DOMove(Vector3.zero, 0.1f); });
      }

      Player player = ReInput.players.GetPlayer(0);

      if (player != null && player.controllers != null)
      {
        foreach (var joystick in player.controllers.Joysticks)
        {
          if (joystick.supportsVibration && joystick.vibrationMotorCount > 0)
          {
            joystick.SetVibration(0, 0.25f, 0.15f);
          }
        }
      }
    }
    else
    {
      DebugHelper.LogWarning("GameZone is null in GameView ShakeGameZone");
    }

    yield return null;
  }

  /// <summary>
  /// Spawns each configured particle system at the item's tile position under PoolLayer. The sounds
  /// and the shake run as their own coroutines, so this one ends after a frame without waiting for
  /// them.
  /// </summary>
  public IEnumerator DoAnimationDrown(TiledItem item)
  {
    Vector3 pos = GameDataHelper.GetPositionFromTiledItem(item);

    if (ScriptableObjectsManager.PrefabLibrary.DrownParticleSystem != null)
    {
      var particleSystemObject = Instantiate(ScriptableObjectsManager.PrefabLibrary.DrownParticleSystem);
      particleSystemObject.transform.SetParent(PoolLayer.transform, false);
      // Integer Random.Range excludes its maximum, so the angle is 0–359 degrees.
      particleSystemObject.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 360));
      particleSystemObject.transform.position = pos;
    }

    if (ScriptableObjectsManager.PrefabLibrary.FightParticleSystem != null)
    {
      var particleSystemObject = Instantiate(ScriptableObjectsManager.PrefabLibrary.FightParticleSystem);
      particleSystemObject.transform.SetParent(PoolLayer.transform, false);
      particleSystemObject.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 360));
      particleSystemObject.transform.position = pos;
    }

    StartCoroutine(PlayDrownSounds());

    StartCoroutine(DoAnimationShakeGameZone());

    yield return null;
  }

  private IEnumerator PlayDrownSounds()
  {
    // The bubble sound follows the shout after 0.4 s.
    SoundManager.PlayShoutDrownSound();
    yield return new WaitForSeconds(0.4f);
    SoundManager.PlayBubbleSound();
  }

  /// <summary>
  /// The warning fades out over one second and is destroyed when the fade completes, while growing
  /// from 0.3 to 2 × the bundle scale factor with a bounce.
  /// </summary>
  public void DisplayBagIsFullWarning(Vector3 position)
  {
    GameObject sprite = Instantiate(SpriteOverallPrefab);
    sprite.transform.position = position;

    SpriteRenderer renderer = sprite.GetComponent<SpriteRenderer>();
    renderer.sprite = BagIsFullSprite;

    renderer.DOFade(0f, 1f).OnComplete(() => Destroy(sprite));
    sprite.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
    sprite.transform.DOScale(2f * AssetBundlesManager.ScaleFactor, 1f).SetEase(Ease.OutBounce);

    SoundManager.PlayErrorSound(1.75f);
  }

  /// <summary>
  /// Clears the previous highlight, then creates a tile for each area coordinate not occupied by
  /// the hero, and only those go into TargetableTiles. A null area leaves TargetableTiles empty.
  /// The cursor is placed at initialSelectionCoords without checking it against the area or the
  /// hero.
  /// </summary>
  public void StartHighlightSelectableTilesArea(List<TileCoordinates> heroOccupiedTiles, List<TileCoordinates> area, TileCoordinates initialSelectionCoords)
  {
    SelectableTilesLayer.DestroyChildren();

    _selectableTilesArea = area;

    TargetableTiles = new List<TileCoordinates>();

    if (_selectableTilesArea != null)
    {
      foreach (var tileCoords in area)
      {
        if (!heroOccupiedTiles.Contains(tileCoords)) // do not display a tile on hero
        {
          GameObject selectableTileGo = Instantiate(SelectableTilePrefab);
          selectableTileGo.transform.SetParent(SelectableTilesLayer.transform);
          selectableTileGo.SafeGetComponent<SelectableTileController>().Setup(tileCoords);
          TargetableTiles.Add(tileCoords);
        }
      }
    }

    SelectableTileSelectionCoords = initialSelectionCoords;
    // Any previous cursor was a child of SelectableTilesLayer and was destroyed by the
    // DestroyChildren call above.
    _selectableTileSelection = null;

    if (SelectableTileSelectionCoords != null)
    {
      _selectableTileSelection = Instantiate(SpriteOverallPrefab);
      _selectableTileSelection.transform.SetParent(GetLayerTransform(PoolLayerEnum.SelectableTiles));

      var pos = GameDataHelper.GetPositionFromTileCoordinates(SelectableTileSelectionCoords);

      _selectableTileSelection.transform.position = pos;
      SpriteRenderer renderer = _selectableTileSelection.GetComponent<SpriteRenderer>();
      renderer.sprite = SelectedSprite;
      renderer.DOFade(1f, 0.3f);
      _selectableTileSelection.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
      _selectableTileSelection.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBounce);
    }
  }

  /// <summary>
  /// Shrinks the cursor and starts every tile's hide coroutine at once; waiting on them in turn
  /// lasts only as long as the slowest, since they already run in parallel. Only then are the tiles
  /// destroyed and all selection state cleared.
  /// </summary>
  public IEnumerator DoWaitStopHighlightArea()
  {
    if (_selectableTileSelection != null)
    {
      _selectableTileSelection.transform.DOScale(0f, 0.2f);
    }

    List<YieldInstruction> coroutines = new List<YieldInstruction>();

    foreach (Transform child in SelectableTilesLayer.transform)
    {
      SelectableTileController ct = child.gameObject.SafeGetComponent<SelectableTileController>(false);

      if (ct != null)
      {
        coroutines.Add(StartCoroutine(ct.DOWaitHide()));
      }
    }

    foreach (var item in coroutines)
    {
      yield return item;
    }

    SelectableTilesLayer.DestroyChildren();

    _selectableTileSelection = null;
    SelectableTileSelectionCoords = null;
    if (_selectableTilesArea != null)
    {
      _selectableTilesArea.Clear();
    }
    TargetableTiles.Clear();
  }

  /// <summary>
  /// Moves the cursor one tile; Up increases y. The move is accepted only when the target is in the
  /// full area, hero tiles included, and its centre projects strictly inside the screen. Example:
  /// at (3,4), Right tests (4,4). The copy keeps the current coordinates unchanged when the move is
  /// refused.
  /// </summary>
  public bool AttemptMoveTargetableTileSelection(DirectionEnum direction)
  {
    bool hasChangedSelection = false;

    if (_selectableTileSelection != null)
    {
      TileCoordinates targetCoords = SelectableTileSelectionCoords.Copy();

      switch (direction)
      {
        case DirectionEnum.Right:
          targetCoords.x++;
          break;

        case DirectionEnum.Left:
          targetCoords.x--;
          break;

        case DirectionEnum.Up:
          targetCoords.y++;
          break;

        case DirectionEnum.Down:
          targetCoords.y--;
          break;
      }

      if (_selectableTilesArea.Contains(targetCoords))
      {
        var pos = GameDataHelper.GetPositionFromTileCoordinates(targetCoords);
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(pos);

        // Strict comparisons also refuse a tile whose centre lies exactly on a screen edge.
        if (screenPoint.x > 0f && screenPoint.y > 0f && screenPoint.x < Screen.width && screenPoint.y < Screen.height)
        {
          _selectableTileSelection.transform.DOMove(pos, 0.1f);
          SelectableTileSelectionCoords = targetCoords;
          hasChangedSelection = true;
        }
      }
    }

    return hasChangedSelection;
  }

  #endregion
}
