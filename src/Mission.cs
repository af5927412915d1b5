using System.Collections.Generic;

public class Mission
{
	private List<ChapterMission> _chapterMissions;

	public Mission()
	{
		_chapterMissions = new List<ChapterMission>();
	}

	public void AddChapter(ChapterMission chapterMission)
	{
		_chapterMissions.Add(chapterMission);
	}

	public void ResetUserCompletion()
	{
		foreach (ChapterMission chapterMission in _chapterMissions)
		{
			chapterMission.ResetUserCompletion();
		}
	}

	/// <summary>
	/// Set the completed goals for a level
	/// </summary>
	/// <param name="chapterNumber"> chapter number </param>
	/// <param name="levelNumber"> level number in chapter (starting at 1)</param>
	/// <param name="goalUIds"> completed goals (cannot be null)</param>
	public void SetCompletedGoals(int chapterNumber, int levelNumber, List<int> goalUIds, bool possibleMismatch = false)
	{
		// Chapter numbers start at 1. Only with possibleMismatch is a chapter past the end
		// skipped; 0 or lower still throws.
		if(!possibleMismatch || _chapterMissions.Count >= chapterNumber) _chapterMissions[chapterNumber - 1].SetCompletedGoals(levelNumber, goalUIds, possibleMismatch);
	}

	public List<UserMissionCompletion> GetUserMissionCompletion()
	{
		List<UserMissionCompletion> res = new List<UserMissionCompletion>();
		foreach (ChapterMission chapterMission in _chapterMissions)
		{
			// Flattens every chapter's levels into one list, in chapter and level order.
			res.AddRange(chapterMission.GetUserMissionCompletion());
		}
		return res;
	}

    public int GetNumberOfLevelsInChapter(int chapterNumber)
    {
        // Chapter numbers start at 1; out of range throws, as in the methods below.
        return _chapterMissions[chapterNumber - 1].NumberOfLevels;
    }

    /// <summary>
    /// Gets the mission corresponding to the investigated chapter and level
    /// </summary>
    /// <param name="chapterNumber"> The chapter number to retrieve the mission for</param>
    /// <param name="levelNumber"> The level number to retrieve the mission for</param>
    /// <returns> The mission corresponding to the input chapter and level number</returns>
    public LevelMission GetLevelMission(int chapterNumber, int levelNumber)
    {
        return _chapterMissions[chapterNumber - 1].GetLevelMission(levelNumber);
    }

    public int GetNumberOfGoalsInChapter(int chapterNumber)
    {
        return _chapterMissions[chapterNumber - 1].GetNumberOfGoals();
    }

    public int GetNumberOfGoalsCompletedInChapter(int chapterNumber)
    {
        return _chapterMissions[chapterNumber - 1].GetNumberOfGoalsCompleted();
    }

    public bool UserHasCompletedEverySwimOutGoalInChapter(int chapterNumber)
    {
        return _chapterMissions[chapterNumber - 1].UserHasCompletedEverySwimOutGoal();
    }
}
