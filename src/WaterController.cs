/*
 * A tiled water item that places itself under the water layer and sets the "_Enabled" flag of its
 * mesh's material from the user's water-effects preference.
 */
using UnityEngine;

public class WaterController : GenericTiledItemController<TiledItem>
{
    private void OnDisable()
    {
        SetWaterEffectsEnablement(true);
    }

    protected override void SetupParentLayer()
    {
        transform.SetParent(_gameView.GetLayerTransform(PoolLayerEnum.Water));
    }

    protected override void SetupComponents(bool preserveExistingValues = false)
    {
        // Nothing to do
    }

    /// <summary>
    /// Called by game view in order to enable/disable the effect
    /// </summary>
    public void SetWaterEffectsEnablement(bool isEnabled)
    {
        MeshRenderer meshRenderer = _itemGameObject.SafeGetComponent<MeshRenderer>(true);
        // The value written comes from UserPreferences, as 1 or 0; sharedMaterial is the asset
        // material, so every renderer that uses it changes.
        if (meshRenderer != null)
            meshRenderer.sharedMaterial.SetInt("_Enabled", UserDataManager.UserPreferences.AreWaterEffectsEnabled ? 1 : 0);
    }
}
