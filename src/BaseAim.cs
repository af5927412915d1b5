/// <summary>
/// Shared base for counted aims. It keeps an index, a sprite name, a regulation type, a required
/// occurrence count, and a trigger counter that starts at zero. Subclasses raise the counter in
/// UpdateOnTrigger. HasReachedOccurenceNumber uses &gt;=, so an occurrence count of zero or less
/// reads as reached from the start.
/// </summary>
public abstract class BaseAim : IAim
{
    protected string _spriteName;
    protected int _index;
    protected AimRegulationTypeEnum _regulationType;
    protected int _occurenceNumber;
    
    /// <summary>
    /// Protected so that subclass copy constructors can carry the count over to a clone.
    /// </summary>
    protected int _triggeredNumber;

    public abstract IAim Clone();

    public int Index
    {
        get { return _index; }
    }

    public int OccurenceNumber
    {
        get { return _occurenceNumber; }
    }

    public string SpriteName
    {
        get { return _spriteName; }
    }

    public AimRegulationTypeEnum RegulationType
    {
        get { return _regulationType; }
    }

    public BaseAim(int index, string spriteName, AimRegulationTypeEnum regulationType, int occurenceNumber)
    {
        _index = index;
        _spriteName = spriteName;
        _regulationType = regulationType;
        _occurenceNumber = occurenceNumber;

        _triggeredNumber = 0;
    }
    
    public abstract AimStatusUpdateOnTriggerEnum UpdateOnTrigger(AimedGoalCompletionTriggerEnum checkTrigger, PoolObjectController poolObject);

    public bool HasReachedOccurenceNumber()
    {
        return _triggeredNumber >= _occurenceNumber;
    }

}
