using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// One tile of the area a molus can be thrown on: placed on its tile, clicked through its collider,
/// faded out when the area is hidden.
/// </summary>
public class SelectableTileController : MonoBehaviour
{
    public TileCoordinates Coord { get; private set; }

    /// <summary>
    /// Places the tile and fades its highlight in from transparent.
    /// </summary>
    public void Setup(TileCoordinates coord)
    {
        Coord = coord;
        transform.position = GameDataHelper.GetPositionFromTileCoordinates(coord);

        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        Color color = ScriptableObjectsManager.Settings.HighlightSelectableTileColor;
        spriteRenderer.color = new Color(color.r, color.g, color.b, 0f);
        spriteRenderer.DOFade(color.a, 0.3f);
    }

    public IEnumerator DOWaitHide()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.DOKill();
        yield return spriteRenderer.DOFade(0f, 0.2f).WaitForCompletion();
    }
}
