/// <summary>
/// Pop visual of a floating object that is not a molus.
/// </summary>
public class FloatingObjectPopVisualBehaviour : PoolObjectBasePopVisualBehaviour
{
    protected override void PlayEncounterCharacterSound(GameView gameView)
    {
        gameView.SoundManager.PlayPickFloatingObjectSound();
    }
}
