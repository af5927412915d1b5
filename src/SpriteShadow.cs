/*
 * Creates a child copy of the object's sprite, drawn one sorting order behind it and recoloured as
 * a translucent black shadow offset in a given direction. Setup builds it only when the user's
 * environment effects preference is on, may copy a wind effect, and registers it with a
 * ShadowController. UpdateShadow repositions and recolours it, and OnDestroy unregisters it and
 * destroys the child.
 */
using UnityEngine;

[AddComponentMenu("⧫ Valrotra Lab ⧫/Sprite Shadow")]
[DisallowMultipleComponent]
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteShadow : MonoBehaviour
{
    #region Fields

    [HideInInspector]
    [SerializeField]
    private GameObject _shadow = null;

    /// <summary>
    /// The shadow's renderer and the source object's renderer stay null until Setup runs with
    /// effects enabled, and UpdateShadow does nothing while they are null.
    /// </summary>
    private SpriteRenderer _spriteRenderer;
    private ShadowController _shadowController;
    private SpriteRenderer _gameObjectSpriteRenderer;

    public GameObject Shadow => _shadow;

    #endregion

    #region Private Methods

    private void OnDestroy()
    {
        //Unregister us so no bad references are kept here.
        if (_shadowController != null)
        {
            _shadowController.UnregisterShadow(this);
        }

        //Destroy the associated shadow gameobject.
        if (_shadow != null)
        {
            // DestroyImmediate removes the child at once rather than at the end of the frame.
            DestroyImmediate(_shadow);
        }
    }

    #endregion

    #region Public Methods

    public void Setup(ShadowController shadowController, bool forceDontUseWind = false)
    {
        if (UserDataManager.UserPreferences.AreEnvironementEffectsEnabled)
        {
            //Create the shadow gameobject.
            _gameObjectSpriteRenderer = gameObject.GetComponent<SpriteRenderer>();

            _shadow = GameDataHelper.CreateGameObjectWithSprite(
                _gameObjectSpriteRenderer.sprite,
                "Shadow",
                _gameObjectSpriteRenderer.sortingLayerName,
                _gameObjectSpriteRenderer.sortingOrder - 1
            );
            _shadow.transform.SetParent(transform);

            // Change the tag of the shadow
            if (ScriptableObjectsManager.Settings != null)
            {
                _shadow.tag = ScriptableObjectsManager.Settings.ShadowTag;
            }

            //Setup the shadow object.
            _shadow.transform.localRotation = Quaternion.identity;
            // Identity local transform makes the shadow match the parent exactly before
            // UpdateShadow adds its offset.
            _shadow.transform.localScale = Vector3.one;
            _shadow.transform.localPosition = Vector3.zero;

            _spriteRenderer = _shadow.GetComponent<SpriteRenderer>();

            //Copy the wind effect to the shadow.
            if (!forceDontUseWind && ScriptableObjectsManager.Settings != null && ScriptableObjectsManager.Settings.ShadowsHaveWindEffect)
            {
                WindEffect windEffect = gameObject.GetComponent<WindEffect>();
            
                if (windEffect != null)
                {
                    _shadow.AddComponent<WindEffect>().CopyFrom(windEffect);
            
                    //Update the gameobject to make sure the clips are well played.
                    _shadow.SetActive(false);
                    _shadow.SetActive(true);
                }
            }

            //Register the shadow
            if (shadowController != null)
            {
                _shadowController = shadowController;
                _shadowController.RegisterShadow(this);
            }
        }
    }

    public void UpdateShadow(float strength, float offset, float angle)
    {
        if (_shadow != null && _spriteRenderer != null)
        {
            // The object's own z rotation is subtracted because localPosition is measured in the
            // rotated parent space. With angle 0 and the object rotated 90°, rad is -90° and the
            // local offset (0, -offset) points along world +x.
            float rad = Mathf.Deg2Rad * (angle - transform.rotation.eulerAngles.z);
            _shadow.transform.localPosition = new Vector3(offset * Mathf.Cos(rad), offset * Mathf.Sin(rad), 0f);

            // The shadow's alpha follows the source's alpha; a source alpha of 1 and a strength of
            // 0.1 give 0.1.
            float alphaStrength = _gameObjectSpriteRenderer.GetAlpha() * strength;
            _spriteRenderer.color = new Color(0f, 0f, 0f, alphaStrength);

            // Flips are mirrored so the silhouette matches the source sprite.
            _spriteRenderer.flipX = _gameObjectSpriteRenderer.flipX;
            _spriteRenderer.flipY = _gameObjectSpriteRenderer.flipY;
        }
    }

    #endregion
}
