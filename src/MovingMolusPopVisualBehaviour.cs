/// <summary>
/// Pop visual of a molus that moves by itself; it meets swimmers faster than a still one is picked
/// up.
/// </summary>
public class MovingMolusPopVisualBehaviour : PoolObjectBasePopVisualBehaviour
{
    protected override float EncounterCharacterDuration
    {
        get { return ScriptableObjectsManager.Settings.AnimationMovingMolusEncounterCharacterDuration; }
    }
}
