/*
 * Holds one goal as a list of aims plus a completion state, and decides when that goal may be
 * marked as going to succeed. The copy constructor takes the index, id and completion from the
 * source and adds each source aim's Clone to the new list. Completion starts at the enum's default
 * value. Setup replaces it with a saved value, SetCompletionToWillFail forces WillFail, and
 * CheckAndSetCompletionToWillSucceed sets WillSucceed once every mandatory BaseAim has reached its
 * occurrence count.
 */
using System.Collections.Generic;

public class AimedGoal
{
    public List<IAim> Aims;
    private int _index;
    private GoalCompletionEnum _goalCompletion;
    private int _versionUniqueId;
    
    public int Index
    {
        get { return _index; }
    }

    public int UniqueId
    {
        get { return _versionUniqueId; }
    }

    public GoalCompletionEnum GoalCompletion
    {
        get { return _goalCompletion; }
    }
    public AimedGoal(int index, int versionUniqueId)
    {
        _index = index;
        _versionUniqueId = versionUniqueId;
        Aims = new List<IAim>();
    }

    public AimedGoal(AimedGoal original) : this (original.Index, original.UniqueId)
    {
        _goalCompletion = original.GoalCompletion;
        foreach (var originalAim in original.Aims)
        {
            Aims.Add(originalAim.Clone());
        }
    }

    public void Setup(GoalCompletionEnum savedCompletionValue)
    {
        _goalCompletion = savedCompletionValue;
    }

    public void SetCompletionToWillFail()
    {
        _goalCompletion = GoalCompletionEnum.WillFail;
    }

    /// <summary>
    /// A goal whose only aim is a SwimOutAim always returns false here and is never changed. Aims
    /// that are not BaseAim are skipped. So a goal with no mandatory BaseAim keeps the flag true
    /// and becomes WillSucceed. Example: one mandatory MoveInputAim needing 3 with 2 triggers
    /// returns false, and the completion is left as it was.
    /// </summary>
    public bool CheckAndSetCompletionToWillSucceed()
    {
        if (IsSwimOutOnly())
        {
            return false;
        }

        bool hasReachedAllMandatoryAims = true;
        foreach (IAim aim in Aims)
        {
            BaseAim baseAim = aim as BaseAim;
            if (baseAim != null && baseAim.RegulationType == AimRegulationTypeEnum.Mandatory && !baseAim.HasReachedOccurenceNumber())
            {
                hasReachedAllMandatoryAims = false;
                break;
            }
        }

        if (hasReachedAllMandatoryAims)
        {
            _goalCompletion = GoalCompletionEnum.WillSucceed;
        }

        return hasReachedAllMandatoryAims;
    }

    public bool IsSwimOutOnly()
    {
        // True only for exactly one aim that is a SwimOutAim. An empty list, or a SwimOutAim next
        // to other aims, gives false.
        if (Aims.Count == 1 && Aims[0] as SwimOutAim != null)
        {
            return true;
        }

        return false;
    }

    public bool ContainsMoveInputAim()
    {
        foreach (IAim aim in Aims)
        {
            if (aim as MoveInputAim != null)
            {
                return true;
            }
        }

        return false;

    }
}
