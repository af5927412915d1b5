/*
 * Holds one chapter's levels in a list, where level N sits at index N-1, and passes each call on
 * to its LevelMission objects. Completion is set level by level, reset for every level, and read
 * back as UserMissionCompletion records or as goal counts. The list order set by AddLevel is what
 * makes the 1-based level numbers work.
 */
using System.Collections.Generic;

public class ChapterMission
{
	private int _chapterNumber;
	private List<LevelMission> _levelMissions;

	public int NumberOfLevels { get { return _levelMissions.Count; } }
	public int Number { get { return _chapterNumber; } }

	public ChapterMission(int chapterNumber)
	{
		_chapterNumber = chapterNumber;
		_levelMissions = new List<LevelMission>();
	}

	/// <summary>
	/// Levels must be added in order 1, 2, 3 and so on, because lookups use the list position
	/// rather than the level's own Number.
	/// </summary>
	public void AddLevel(LevelMission levelMission)
	{
		_levelMissions.Add(levelMission);
	}

	public void SetCompletedGoals(int levelNumber, List<int> goalUIds, bool possibleMismatch = false)
	{
		// With possibleMismatch set, a level number past the end is skipped: with 3 levels, level
		// 4 is ignored. Without it, the same call throws from the list indexer.
		if(!possibleMismatch || _levelMissions.Count >= levelNumber) _levelMissions[levelNumber - 1].SetCompletedGoals(goalUIds, possibleMismatch);
	}

	public void ResetUserCompletion()
	{
		foreach (LevelMission levelMission in _levelMissions)
		{
			levelMission.ResetUserCompletion();
		}
	}

	public List<UserMissionCompletion> GetUserMissionCompletion()
	{
		List<UserMissionCompletion> res = new List<UserMissionCompletion>();

		foreach (LevelMission levelMission in _levelMissions)
		{
			List<int> completionList = levelMission.GetUserMissionCompletion();
			// Levels with no completed goal give no record, so the result can be shorter than the
			// level count.
			if(completionList.Count > 0) res.Add(new UserMissionCompletion(_chapterNumber, levelMission.Number, completionList));
		}

		return res;
	}

    public LevelMission GetLevelMission(int levelNumber)
    {
        return _levelMissions[levelNumber - 1];
    }

    public int GetNumberOfGoals ()
    {
        int nbGoals = 0;

        foreach (LevelMission levelMission in _levelMissions)
        {
            nbGoals += levelMission.NumberOfGoals;
        }

        return nbGoals;
    }

    public int GetNumberOfGoalsCompleted()
    {
        int nbGoals = 0;

        foreach (LevelMission levelMission in _levelMissions)
        {
            nbGoals += levelMission.GetUserMissionCompletion().Count;
        }

        return nbGoals;
    }

    public bool UserHasCompletedEverySwimOutGoal()
    {
        foreach (LevelMission levelMission in _levelMissions)
        {
            List<int> uidCompleted = levelMission.GetUserMissionCompletion();
            if (uidCompleted.Count == 0) return false; // If there is no element in the list, it means that the goal is not completed (must have completed only SwimOut goal in a level)
        }
        return true;
    }


}
