/*
 * Places a portal on the level layer, draws its main and "_Under" sprites from the asset bundle,
 * and shows an arrow that fades in and animates while the portal is highlighted. The arrow and its
 * dimmed alpha come from a PortalControllerSetup on the item object. The arrow's Animator stays
 * disabled until a highlight starts and is disabled again once the fade-out ends. GetWaterTile,
 * GetArrivalDirection and GetEscapingDirection are all derived from the portal's stored direction.
 */
using UnityEngine;
using DG.Tweening;

public class PortalController : GenericTiledItemController<Portal>
{
    private GameObject _arrow;
    private float _arrowAlphaWhenDisabled;
    private Animator _animator;

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void SetupParentLayer()
    {
        transform.SetParent(_gameView.GetLayerTransform(PoolLayerEnum.Level));
    }

    protected override void SetupSpriteRenderer()
    {
        var sprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(Item.SpriteName);
        // The under-layer sprite uses the portal's sprite name with "_Under" appended.
        var underSprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(Item.SpriteName + "_Under");

        var spriteRenderers = _itemGameObject.GetComponentsInChildren<SpriteRenderer>();
        // The renderers at positions 1 and 2 in GetComponentsInChildren order receive the main and
        // under sprites; the one at position 0 is left unchanged.
        spriteRenderers[1].sprite = sprite;
        spriteRenderers[1].sortingOrder = Item.SortingOrder;
        spriteRenderers[2].sprite = underSprite;
    }

    //Used by clone to change its item (avoid stack overflow)
    protected override void SetupComponents(bool preserveExistingValues = false)
    {
        var mySetup = _itemGameObject.SafeGetComponent<PortalControllerSetup>();

        _arrow = mySetup.Arrow;
        _arrowAlphaWhenDisabled = mySetup.ArrowAlphaWhenDisabled;

        // The arrow starts dimmed with its animation off until the portal is highlighted.
        _animator = _arrow.GetComponent<Animator>();
        _animator.enabled = false;
        _arrow.GetComponent<SpriteRenderer>().SetAlpha(_arrowAlphaWhenDisabled);
    }

    //Called when starting to highlight this specific Portal
    public override void StartHighlight()
    {
        // The flag makes repeated StartHighlight calls do nothing until StopHighlight runs.
        if (!_isHighlighted)
        {
            _isHighlighted = true;

            var arrowSprite = _arrow.SafeGetComponent<SpriteRenderer>(true);
            if (arrowSprite != null)
            {
                arrowSprite.DOKill();
                // The alpha is reset to the dimmed value before the 0.5 s fade to full, so every
                // fade-in starts from the same point.
                arrowSprite.SetAlpha(_arrowAlphaWhenDisabled);
                _animator.enabled = true;
                arrowSprite.DOFade(1.0f, 0.5f);
            }
        }
    }

    //Called when ending to highlight this specific Portal
    public override void StopHighlight()
    {
        if (_isHighlighted)
        {
            var arrowSprite = _arrow.SafeGetComponent<SpriteRenderer>(true);
            if (arrowSprite != null)
            {
                arrowSprite.DOKill();
                // The animator is turned off only after the 0.3 s fade-out ends. If StartHighlight
                // runs first, its DOKill stops this tween without running OnComplete, so the
                // animator stays on.
                arrowSprite.DOFade(_arrowAlphaWhenDisabled, 0.3f).OnComplete(() =>
                {
                    _animator.enabled = false;
                });
            }

            _isHighlighted = false;
        }
    }

    //ACCESSORS
    public TileCoordinates GetWaterTile() 
    {
        // Facing Left, the water tile is one step along +x; facing Down, one step along +y; any
        // other direction returns a copy of the portal's own coordinates. For example, a portal at
        // (3,5) facing Left gives (4,5).
        switch (Item.Direction)
        {
            case DirectionEnum.Left:
                return new TileCoordinates(this.Item.Coordinates.x + 1, this.Item.Coordinates.y);
            case DirectionEnum.Down:
                return new TileCoordinates(this.Item.Coordinates.x, this.Item.Coordinates.y + 1);
        }
        return this.Item.Coordinates.Copy();
    }

    public DirectionEnum GetArrivalDirection()
    {
        // Objects arrive from the reverse of the portal's direction and escape along it.
        return GameDataHelper.TransformDirection(this.Item.Direction, DirectionComparisonEnum.Reverse);
    }

    public DirectionEnum GetEscapingDirection()
    {
        return this.Item.Direction;
    }
}
