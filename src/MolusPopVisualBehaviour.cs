/// <summary>
/// Pop visual of a molus that stays on its tile.
/// </summary>
public class MolusPopVisualBehaviour : PoolObjectBasePopVisualBehaviour
{
    protected override void PlayEncounterCharacterSound(GameView gameView)
    {
        gameView.SoundManager.PlayPickedUpSound();
    }
}
