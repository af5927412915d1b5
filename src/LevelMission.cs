/*
 * Tracks one level's goals as a map from goal UId to completion state: goals start Unknown, can be
 * marked Completed or reset, and the completed UIds are read back as a list.
 */
using System.Collections.Generic;


public class LevelMission
{
	private int _levelNumber;
	private Dictionary<int, GoalCompletionEnum> _goalMissions;

	public int NumberOfGoals { get { return _goalMissions.Count; } }
	public int Number { get { return _levelNumber; } }

	public LevelMission(int levelNumber)
	{
		_levelNumber = levelNumber;
		_goalMissions = new Dictionary<int, GoalCompletionEnum>();
	}

	public void AddGoal(int UId)
	{
		// Dictionary.Add throws on a duplicate UId.
		_goalMissions.Add(UId, GoalCompletionEnum.Unknown);
	}

	public void SetCompletedGoals(List<int> goalUIds, bool possibleMismatch = false)
	{
		foreach (int goalUId in goalUIds)
		{
			// Without possibleMismatch, an unknown UId is added as a new Completed entry, which
			// raises NumberOfGoals; with it, unknown UIds are ignored.
			if (!possibleMismatch || _goalMissions.ContainsKey(goalUId)) _goalMissions[goalUId] = GoalCompletionEnum.Completed;
		}
	}

	public void ResetUserCompletion()
	{
		// The keys are copied first so that values can be rewritten while iterating.
		foreach (int goalUId in new List<int>(_goalMissions.Keys))
		{
			_goalMissions[goalUId] = GoalCompletionEnum.Unknown;
		}
	}

	public List<int> GetUserMissionCompletion()
	{
		List<int> res = new List<int>();
		foreach (KeyValuePair<int, GoalCompletionEnum> goalMission in _goalMissions)
		{
			if(goalMission.Value == GoalCompletionEnum.Completed) res.Add(goalMission.Key);
		}

		return res;
	}

	public Dictionary<int, GoalCompletionEnum> GetGoalMissions() { return _goalMissions; }
}
