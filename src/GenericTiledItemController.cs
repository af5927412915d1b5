using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the controllers of tiled items: the controller's own object is the one moved from tile
/// to tile and the item's prefab is instantiated under it.
/// </summary>
public abstract class GenericTiledItemController<T> : MonoBehaviour where T : TiledItem
{
    private T _item;

    [HideInInspector]
    [SerializeField]
    protected GameView _gameView;
    [HideInInspector]
    [SerializeField]
    protected GameObject _itemGameObject;

    protected bool _isHighlighted;

    /// <summary>
    /// Setting the item of an instance (a clone) sets its components up again for it, keeping the
    /// values the item already holds.
    /// </summary>
    public T Item
    {
        get { return _item; }
        protected set
        {
            _item = value;
            SetupComponents(true);
        }
    }

    /// <summary>
    /// The transform moved from tile to tile.
    /// </summary>
    public Transform GlobalTransform { get { return transform; } }

    #region MONO METHODS

    protected virtual void OnDestroy()
    {
        _gameView = null;
        _itemGameObject = null;
    }

    #endregion

    #region SETUP

    /// <summary>
    /// preserveExistingValues is true on the last step so values already set on the item (as
    /// SkipXTurns read from the level) are kept.
    /// </summary>
    public void InstanciateAndSetup(T item, GameView gameView)
    {
        _item = item;
        _gameView = gameView;

        SetupParentLayer();

        GameObject prefab = item.Entity.Prefab;
        gameObject.name = prefab.name;
        _itemGameObject = Instantiate(prefab, transform, false);
        _itemGameObject.name = prefab.name;

        RefreshPosition();
        SetupSpriteRenderer();
        SetupComponents(true);
    }

    protected virtual void SetupParentLayer()
    {
        transform.SetParent(_gameView.GetLayerTransform(PoolLayerEnum.Pool));
    }

    /// <summary>
    /// Uses the item's own SpriteRenderer, or else the first one of its children; an item without
    /// any is left alone.
    /// </summary>
    protected virtual void SetupSpriteRenderer()
    {
        SpriteRenderer spriteRenderer = _itemGameObject.SafeGetComponent<SpriteRenderer>(false);
        if (spriteRenderer == null)
        {
            SpriteRenderer[] spriteRenderers = _itemGameObject.GetComponentsInChildren<SpriteRenderer>();
            if (spriteRenderers.Length == 0)
            {
                return;
            }
            spriteRenderer = spriteRenderers[0];
        }

        // A MultipleSpritesController assigns the sprite itself.
        if (!spriteRenderer.gameObject.HasComponent<MultipleSpritesController>())
        {
            spriteRenderer.sprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(Item.SpriteName);
        }

        spriteRenderer.sortingOrder = Item.SortingOrder;
    }

    protected virtual void SetupComponents(bool preserveExistingValues = false)
    {
    }

    #endregion

    #region POSITION

    /// <summary>
    /// Puts the controller back on the item's tile, with the rotation of its direction and its flip.
    /// </summary>
    public void RefreshPosition()
    {
        GlobalTransform.localPosition = GameDataHelper.GetPositionFromTiledItem(Item);
        GlobalTransform.rotation = GameDataHelper.GetDefaultRotationFromDirection(Item.Direction);
        GlobalTransform.localScale = new Vector3(Item.IsFlipped ? -1f : 1f, 1f, 1f);
    }

    public List<TileCoordinates> GetCurrentOccupiedTiles()
    {
        return Item.GetOccupiedTiles();
    }

    public List<TileCoordinates> GetOccupiedTilesAtCoordAndDirection(TileCoordinates coords, DirectionEnum direction)
    {
        return GameDataHelper.GetOccupiedTilesAtCoordAndDirection(coords, Item.Width, Item.Height, direction);
    }

    #endregion

    #region HIGHLIGHT

    public virtual void StartHighlight()
    {
        _isHighlighted = true;
    }

    public virtual void StopHighlight()
    {
        _isHighlighted = false;
    }

    #endregion
}
