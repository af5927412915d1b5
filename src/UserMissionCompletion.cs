/*
 * A serializable record of which goal UIds were completed in one level of one chapter.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserMissionCompletion
{
    public int ChapterNumber;
    public int LevelNumber;
    public List<int> CompletedGoalUIds;

    public UserMissionCompletion()
    {

    }

    public UserMissionCompletion(int chapterNumber, int levelNumber, List<int> completedGoalUIds)
    {
        ChapterNumber = chapterNumber;
        LevelNumber = levelNumber;
        // The list is stored as passed, not copied.
        CompletedGoalUIds = completedGoalUIds;
    }
}
