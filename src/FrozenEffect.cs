/*
 * Tints a sprite with a freeze colour through a shared freeze material and a per-renderer
 * MaterialPropertyBlock, so the shared material itself is never edited. Apply switches to the
 * freeze material and stores the colour, Withdraw switches to the disabled material and resets the
 * tint to white, and Awake puts the stored colour back when the renderer already uses the freeze
 * material.
 */
using UnityEngine;

[AddComponentMenu("⧫ Valrotra Lab ⧫/Frozen Effect")]
[DisallowMultipleComponent]
public class FrozenEffect : MonoBehaviour
{
    #region Fields

    [HideInInspector]
    [SerializeField]
    private SpriteRenderer _spriteRenderer = null;

    /// <summary>
    /// Serialized so Awake can restore the colour last given to Apply.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private Color _applyFreezeColor;

    #endregion

    #region Private Methods

    private void Awake()
    {
        _spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

        // Reference comparison: the tint is only restored when the renderer holds exactly the
        // shared freeze material asset.
        if (_spriteRenderer.sharedMaterial == ScriptableObjectsManager.Effects.FreezeMaterial)
        {
            MaterialPropertyBlock mpb = new MaterialPropertyBlock();
            // Reading the block first keeps any other properties already set on this renderer;
            // only _Color is overwritten.
            _spriteRenderer.GetPropertyBlock(mpb);
            mpb.SetVector("_Color", _applyFreezeColor);
            _spriteRenderer.SetPropertyBlock(mpb);
        }
    }

    #endregion

    #region Public Methods

    public void Withdraw()
    {
        _spriteRenderer.sharedMaterial = ScriptableObjectsManager.Effects.FreezeDisabledMaterial;

        // reset the shader modification
        MaterialPropertyBlock mpb = new MaterialPropertyBlock();
        _spriteRenderer.GetPropertyBlock(mpb);
        mpb.SetVector("_Color", Color.white);
        _spriteRenderer.SetPropertyBlock(mpb);
    }

    public void Apply(Color color)
    {
        _applyFreezeColor = color;
        _spriteRenderer.sharedMaterial = ScriptableObjectsManager.Effects.FreezeMaterial;

        MaterialPropertyBlock mpb = new MaterialPropertyBlock();
        _spriteRenderer.GetPropertyBlock(mpb);
        mpb.SetVector("_Color", _applyFreezeColor);
        _spriteRenderer.SetPropertyBlock(mpb);
    }

    #endregion
}
