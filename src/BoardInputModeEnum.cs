/// <summary>
/// What the board listens to: a hero move, the choice of a molus to activate, or a target tile.
/// </summary>
public enum BoardInputModeEnum
{
    ListenToMoveHero,
    ListenToMoveMolusSelection,
    ListenToTarget
}
