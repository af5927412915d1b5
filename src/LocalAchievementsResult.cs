/*
 * Stores one progress value per achievement in a serializable list, creating an entry on its first
 * write and answering reads of absent achievements with 0. An achievement counts as completed once
 * its progress reaches 100.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class LocalSingleAchievementResult
{
    public AchievementEnum Achievement;
    public float Progress;

    public LocalSingleAchievementResult(AchievementEnum achievement, float progress)
    {
        this.Achievement = achievement;
        this.Progress = progress;
    }

    public override string ToString()
    {
        return Achievement.ToString();
    }
}

[System.Serializable]
public class LocalAchievementsResult
{
    public List<LocalSingleAchievementResult> Results;

    public float GetProgress(AchievementEnum achievement)
    {
        if (Results != null)
        {
            // SingleOrDefault throws if two entries share an achievement; SetProgress updates an
            // existing entry instead of adding a second one.
            LocalSingleAchievementResult lsar = Results.SingleOrDefault(a => a.Achievement == achievement);
            if (lsar != null) return lsar.Progress;
        }
        return 0.0f;
    }

    public void SetProgress(AchievementEnum achievement, float progress)
    {
        if (Results == null) Results = new List<LocalSingleAchievementResult>();

        LocalSingleAchievementResult lsarInDb = Results.SingleOrDefault(a => a.Achievement == achievement);
        if (lsarInDb == null) Results.Add(new LocalSingleAchievementResult(achievement, progress));
        else lsarInDb.Progress = progress;
    }

    public bool IsCompleted(AchievementEnum achievement)
    {
        // Example: a progress of 99.9 gives false, and 100 or more gives true.
        return (GetProgress(achievement) >= 100.0f);
    }

    /// <summary>
    /// Resets local achievements results only
    /// </summary>
    public void Reset()
    {
        // Replaces the list and drops every entry, so progress reads then return 0.
        Results = new List<LocalSingleAchievementResult>();
        DebugHelper.Log("Local achievements results have been resetted");
    }

    public override string ToString()
    {
        string res = "Completed achievements: ";

        // Lists the name of every stored entry whatever its progress, e.g. two entries give
        // "Completed achievements: A, B"; a null or empty list gives "(none)".
        if (Results != null && Results.Count > 0)
        {
            for (int i = 0; i < Results.Count; ++i)
            {
                res += Results[i];
                if (i < Results.Count - 1) res +=", ";
            }
        }
        else res += "(none)";

        return res;
    }
}
