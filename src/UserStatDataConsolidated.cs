/*
 * Serializable record of three running user counters and the reset version they belong to. Reset
 * zeroes the counters and stamps the version, and each increment is applied only when the sum
 * stays below int.MaxValue.
 */
using System;

/// <summary>
/// Objet de sauvegarde des statistiques utilisateurs qui ont vocation à être consolidées.
/// </summary>
[Serializable]
public class UserStatDataConsolidated
{
    #region Fields

    public int ResetVersion;
    public int NbMoveInputsConsolidated;
    public int NbObjectivesConsolidated;
    public int NbSwimOutConsolidated;

    #endregion

    #region Constructeurs

    public UserStatDataConsolidated()
    {
        Reset(0);
    }

    /// <summary>
    /// The constructor calls this with version 0, so a new object starts with all counts at zero.
    /// </summary>
    public void Reset(int resetVersion)
    {
        ResetVersion = resetVersion;
        NbMoveInputsConsolidated = 0;
        NbObjectivesConsolidated = 0;
        NbSwimOutConsolidated = 0;
    }

    public void IncrementNbMoveInputs(int nbMovesToAdd)
    {
        // The bound is written as a subtraction so the test itself cannot overflow. At
        // int.MaxValue - 5, adding 5 is skipped entirely rather than clamped, and adding 4 is
        // applied.
        if (NbMoveInputsConsolidated < int.MaxValue - nbMovesToAdd)
        {
            NbMoveInputsConsolidated += nbMovesToAdd;
        }
    }

    public void IncrementNbObjectives(int nbObjectivesToAdd)
    {
        if (NbObjectivesConsolidated < int.MaxValue - nbObjectivesToAdd)
        {
            NbObjectivesConsolidated += nbObjectivesToAdd;
        }
    }

    public void IncrementNbSwimOut(int nbSwimOutToAdd)
    {
        if (NbSwimOutConsolidated < int.MaxValue - nbSwimOutToAdd)
        {
            NbSwimOutConsolidated += nbSwimOutToAdd;
        }
    }

    public override string ToString()
    {
        // Builds tab-separated name:value pairs with the names in rich-text bold tags, for log
        // display; ResetVersion is not included.
        return string.Concat(
            $"",
            $"\t<b>{nameof(NbMoveInputsConsolidated)}</b>:{NbMoveInputsConsolidated}"
            + $"\t<b>{nameof(NbObjectivesConsolidated)}</b>:{NbObjectivesConsolidated}"
            + $"\t<b>{nameof(NbSwimOutConsolidated)}</b>:{NbSwimOutConsolidated}"
        );
    }

    #endregion
}
