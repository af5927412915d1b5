/*
 * Keeps small per-user app state (current chapter, counters, version strings and a rating-prompt
 * flag) in a serializable object whose defaults all come from Reset.
 */
using UnityEngine;

[System.Serializable]
public class UserAppData
{
	public int CurrentChapter = 1;
	public bool HasFinishedLevel1;
	public int NbLevelsWonSinceLastUpdate;
	public string LastVersionNbUsed;
	public string LastVersionNbAlreadyCompletedAchievementCheck;
	public bool HasBeenAskedToRateThisVersion;

	public UserAppData()
	{
		// The constructor and Reset share one source of defaults, so a new object and a reset one
		// hold the same values.
		Reset();
	}

	public void Reset()
	{
		HasFinishedLevel1 = false;
		CurrentChapter = 1;
		NbLevelsWonSinceLastUpdate = 0;
		LastVersionNbUsed = null;
		LastVersionNbAlreadyCompletedAchievementCheck = null;
		HasBeenAskedToRateThisVersion = false;
	}

	public override string ToString()
	{
		string res = "";
		// Fields are joined with tabs and wrapped in <b> tags for rich-text logs; null version
		// strings print as empty text.
		res += "\t<b>HasFinishedLevel1</b>:" + HasFinishedLevel1.ToString() +
			"\t<b>CurrentChapter</b>:" + CurrentChapter +
			"\t<b>NbLevelsWonSinceLastUpdate</b>:" + NbLevelsWonSinceLastUpdate +
			"\t<b>LastVersionNbUsed</b>:" + LastVersionNbUsed +
			"\t<b>LastVersionNbAlreadyCompletedAchievementCheck</b>:" + LastVersionNbAlreadyCompletedAchievementCheck +
			"\t<b>HasRatedThisVersion</b>:" + HasBeenAskedToRateThisVersion.ToString();
		return res;
	}
}
