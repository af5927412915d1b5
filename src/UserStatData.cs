using UnityEngine;

[System.Serializable]
public class UserStatData
{
    //!!!! Be aware that if causing unity to not properly load (some previously saved data of existing variables won't be loaded with new variable: all previous data lack new variable value) then say hi to some data loss !!!
    //the -1 values in the disconnected mode are for level -1 bonus goal valid

    private bool _hasUnsavedChanges;

	public int ResetVersion { get; private set; }

	public int NbMoveInputs { get; private set; }
	public int NbMoveInputsSinceLastConsolidation { get; private set; }

    public int NbObjectives { get; private set; } // Counted from just after game scene initialization to the end of the game, wether the level was won or lead
    public int NbObjectivesSinceLastConsolidation { get; private set; }// Counted from just after game scene initialization to the end of the game, wether the level was won or lead

    public int NbSwimOut { get; private set; }
	public int NbSwimOutSinceLastConsolidation { get; private set; }

	public int NbPrimaryObjectives { get; private set; }
	public int NbSecondaryObjectives { get; private set; }

	public bool HasUnsavedChanges()
	{
		return _hasUnsavedChanges;
	}

	public UserStatData()
	{
		// Reset marks changes as unsaved, so the flag is cleared after it; a newly built object
		// then writes nothing until changed.
		Reset(0);
		_hasUnsavedChanges = false;
	}

    public void Reset(int resetVersion)
    {
        ResetVersion = resetVersion;
        NbMoveInputs = 0;
		NbMoveInputsSinceLastConsolidation = 0;
		NbObjectives = 0;
		NbObjectivesSinceLastConsolidation = 0;
        NbSwimOut = 0;
		NbSwimOutSinceLastConsolidation = 0;
		NbPrimaryObjectives = 0;
		NbSecondaryObjectives = 0;
		// Reset counts as a change so the zeroed stats get saved.
		_hasUnsavedChanges = true;
	}

	/// <summary>
	/// Called after a consolidation of game statistics
	/// NbMoveInputsSinceLastConsolidation, NbObjectivesSinceLastConsolidation and NbSwimOutSinceLastConsolidation variables are set to 0 (no more non-consolidated stats)
	/// </summary>
	/// <param name="nbMoveInputConsolidated"> NbMoveInputs variable of UserData is set to this value (consolidated)</param>
	/// <param name="nbObjectivesConsolidated"> NbObjectives variable of UserData is set to this value (consolidated)</param>
	/// <param name="nbSwimOutConsolidated"> NbSwimOut variable of UserData is set to this value (consolidated)</param>
	public void UpdateAfterConsolidation(int resetVersion, int nbMoveInputConsolidated, int nbObjectivesConsolidated, int nbSwimOutConsolidated)
	{
		// Totals take the consolidated values and the since-consolidation counters restart at 0.
		ResetVersion = resetVersion;
		NbMoveInputs = nbMoveInputConsolidated;
		NbMoveInputsSinceLastConsolidation = 0;
		NbObjectives = nbObjectivesConsolidated;
		NbObjectivesSinceLastConsolidation = 0;
		NbSwimOut = nbSwimOutConsolidated;
		NbSwimOutSinceLastConsolidation = 0;
		_hasUnsavedChanges = true;
	}

	public void UpdateNbMoveInputs(int nbMovesToAdd)
	{
		// Zero or negative amounts are ignored.
		if (nbMovesToAdd > 0)
		{
			// Strict check against overflow: an addition that would reach int.MaxValue is dropped.
			// Each counter is checked on its own, so one can stop while the other still grows.
			if (NbMoveInputs < int.MaxValue - nbMovesToAdd)
			{
				NbMoveInputs += nbMovesToAdd;
				_hasUnsavedChanges = true;
			}

			if (NbMoveInputsSinceLastConsolidation < int.MaxValue - nbMovesToAdd)
			{
				NbMoveInputsSinceLastConsolidation += nbMovesToAdd;
				_hasUnsavedChanges = true;
			}
		}
	}

	public void UpdateNbObjectives(int nbObjectivesToAdd)
	{
		if (nbObjectivesToAdd > 0)
		{
			if (NbObjectives < int.MaxValue - nbObjectivesToAdd)
			{
				NbObjectives += nbObjectivesToAdd;
				_hasUnsavedChanges = true;
			}

			if (NbObjectivesSinceLastConsolidation < int.MaxValue - nbObjectivesToAdd)
			{
				NbObjectivesSinceLastConsolidation += nbObjectivesToAdd;
				_hasUnsavedChanges = true;
			}
		}
	}

    public void SetNbObjectives(int nbObjectives)
    {
        // Does not mark changes as unsaved, so this value alone is not written by Save.
        NbObjectives = nbObjectives;
    }

	public void UpdateNbSwimOut(int nbSwimOutToAdd)
	{
		if (nbSwimOutToAdd > 0)
		{
			if (NbSwimOut < int.MaxValue - nbSwimOutToAdd)
			{
				NbSwimOut += nbSwimOutToAdd;
				_hasUnsavedChanges = true;
			}

			if (NbSwimOutSinceLastConsolidation < int.MaxValue - nbSwimOutToAdd)
			{
				NbSwimOutSinceLastConsolidation += nbSwimOutToAdd;
				_hasUnsavedChanges = true;
			}
		}
	}

	public void UpdateNbPrimaryObjectives(int nbObjectivesToAdd)
	{
		if ((nbObjectivesToAdd > 0) && (NbPrimaryObjectives < int.MaxValue - nbObjectivesToAdd))
		{
			NbPrimaryObjectives += nbObjectivesToAdd;
			_hasUnsavedChanges = true;
		}
	}

	public void UpdateNbSecondaryObjectives(int nbObjectivesToAdd)
	{
		if ((nbObjectivesToAdd > 0) && (NbSecondaryObjectives < int.MaxValue - nbObjectivesToAdd))
		{
			NbSecondaryObjectives += nbObjectivesToAdd;
			_hasUnsavedChanges = true;
		}
	}

	/// <summary>
	/// Called by LogControlller
	/// </summary>
	public void Save()
	{
		// Nothing is written unless a change was made since construction, the last Reset or the
		// last successful save.
		if (_hasUnsavedChanges)
		{
			if (!SaveGameHelper.Save(this, ScriptableObjectsManager.Settings.UserStatDataFormat, ScriptableObjectsManager.Settings.UserStatDataContainer, ScriptableObjectsManager.Settings.UserStatDataFilenameOrKey))
			{
				DebugHelper.LogError("Error while saving user data. They have been reseted.");
				// After a failed save the stats are zeroed with reset version 0, and the flag
				// stays set so the next Save tries again.
				Reset(0);
			}
			else
			{
				_hasUnsavedChanges = false;
			}

			DebugHelper.Log(this);
		}
	}

	public override string ToString()//Don't put private variables here
	{
		return "" +
			"<b>NbPrimaryObjectives</b>:" + NbPrimaryObjectives +
			"\t<b>NbSecondaryObjectives</b>:" + NbSecondaryObjectives +
			"\t<b>ResetVersion</b>:" + ResetVersion +
			"\t<b>NbMoveInputs</b>:" + NbMoveInputs +
			"\t<b>NbMoveInputsSinceLastConsolidation</b>:" + NbMoveInputsSinceLastConsolidation +
			"\t<b>NbObjectives</b>:" + NbObjectives +
			"\t<b>NbObjectivesSinceLastConsolidation</b>:" + NbObjectivesSinceLastConsolidation +
			"\t<b>NbSwimOut</b>:" + NbSwimOut +
			"\t<b>NbSwimOutSinceLastConsolidation</b>:" + NbSwimOutSinceLastConsolidation;
	}
}
