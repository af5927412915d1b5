/*
 * Draws a thin sprite over the tile's own sprite and wobbles it inside the tile along two
 * animation curves. The first OnEnable builds a child object with its own SpriteRenderer, sizes it
 * to the tile and sorts it one above the parent's sprite. Update then moves it each frame.
 * OnDisable destroys the child, and because a destroyed object compares equal to null, the next
 * OnEnable builds it again.
 */
using UnityEngine;

[AddComponentMenu("⧫ Valrotra Lab ⧫/Forbidden Tile Effect")]
[DisallowMultipleComponent]
public class ForbiddenTileEffect : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Sprite shown (x cross)
    /// </summary>
    public Sprite Sprite = null;

    /// <summary>
    /// Animation curve for the effect on the x axis
    /// </summary>
    public AnimationCurve PositionXCurve = null;

    /// <summary>
    /// Animation curve for the effect on the y axis
    /// </summary>
    public AnimationCurve PositionYCurve = null;

    /// <summary>
    /// Sprite Renderer New alpha
    /// </summary>
    [Range(0f, 1f)]
    public float Alpha = 0.4f;

    /// <summary>
    /// Thickness of the sprite
    /// </summary>
    [Range(0f, 0.25f)]
    public float Thickness = 0.05f;

    /// <summary>
    /// Speed of the animation curves
    /// </summary>
    [Range(0f, 10f)]
    public float Speed = 1f;

    private GameObject _effectGO = null;
    private SpriteRenderer _spriteRenderer = null;

    /// <summary>
    /// Current time
    /// </summary>
    private float _time = 0f;

    #endregion

    #region Private Methods

    private void OnEnable()
    {
        if (_effectGO == null)
        {
            _effectGO = new GameObject("Forbidden Tile Effect");
            _effectGO.transform.SetParent(transform);

            _spriteRenderer = _effectGO.AddComponent<SpriteRenderer>();
            _spriteRenderer.sprite = Sprite;
            _spriteRenderer.SetAlpha(Alpha);
            ChangeSpriteScale();

            // The parent must carry a SpriteRenderer; without one GetComponent returns null and
            // reading its sorting layer throws.
            SpriteRenderer parentSR = gameObject.GetComponent<SpriteRenderer>();
            _spriteRenderer.sortingLayerID = parentSR.sortingLayerID;
            _spriteRenderer.sortingOrder = parentSR.sortingOrder + 1;
        }

        // Each enable starts at a random point in [0, 1] on the curves, so several tiles enabled
        // together do not move in step.
        _time = Random.value;
    }

    private void OnDisable()
    {
        Destroy(_effectGO);
    }

    private void Update()
    {
        // Curve output is scaled by half the tile size, so a value of 1 puts the sprite's centre
        // on the tile edge; with TileSize.x = 2 and a curve value of 0.5, x = 0.5.
        float x = PositionXCurve.Evaluate(_time) * ScriptableObjectsManager.Settings.TileSize.x / 2f;
        float y = PositionYCurve.Evaluate(_time) * ScriptableObjectsManager.Settings.TileSize.y / 2f;

        _effectGO.transform.localPosition = new Vector3(x, y, 0f);

        // Speed 0 freezes the motion; what the curves return past their last key depends on their
        // wrap modes.
        _time += Time.deltaTime * Speed;
    }

    /// <summary>
    /// Must run after the renderer's sprite is set, since GetSpriteSize returns zero without it and
    /// the divisions would give infinite scale.
    /// </summary>
    private void ChangeSpriteScale()
    {
        Vector2 spriteSize = GetSpriteSize();

        // Width fills the tile, height is a Thickness share of it: tile 1x1, sprite bounds 2x2 and
        // Thickness 0.05 give scale (0.5, 0.025, 1).
        _effectGO.transform.localScale = new Vector3(
            ScriptableObjectsManager.Settings.TileSize.x / spriteSize.x,
            ScriptableObjectsManager.Settings.TileSize.y / spriteSize.y * Thickness,
            1f
        );
    }

    /// <summary>
    /// Returns the sprite's bounds in world units, or in pixels when multiplied by pixelsPerUnit,
    /// and zero when there is no renderer or sprite.
    /// </summary>
    private Vector2 GetSpriteSize(bool inPixels = false)
    {
        if (_spriteRenderer != null && _spriteRenderer.sprite != null)
        {
            float width = _spriteRenderer.sprite.bounds.size.x;
            float height = _spriteRenderer.sprite.bounds.size.y;

            if (inPixels)
            {
                float factor = _spriteRenderer.sprite.pixelsPerUnit;
                width *= factor;
                height *= factor;
            }

            return new Vector2(width, height);
        }
        else
        {
            return Vector2.zero;
        }
    }

    #endregion
}
