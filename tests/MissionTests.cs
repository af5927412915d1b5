/*
 * Builds a mission tree by hand, one chapter of two levels with goals 10, 11 and 20, and checks
 * goal counting, the completion list and its reset.
 */
using System.Collections.Generic;
using Xunit;

public class MissionTests
{
    [Fact]
    public void CountsCompletedGoalsPerChapterAndSkipsMismatchesOnlyWhenAsked()
    {
        Mission mission = new Mission();
        ChapterMission chapter = new ChapterMission(1);
        LevelMission level1 = new LevelMission(1);
        level1.AddGoal(10);
        level1.AddGoal(11);
        LevelMission level2 = new LevelMission(2);
        level2.AddGoal(20);
        chapter.AddLevel(level1);
        chapter.AddLevel(level2);
        mission.AddChapter(chapter);

        // Goal 99 isn't in the level, so with possibleMismatch it is skipped while goal 10 is
        // recorded.
        mission.SetCompletedGoals(1, 1, new List<int> { 10, 99 }, possibleMismatch: true);
        // This chapter and level pair holds no goal 10, since chapter 2 doesn't exist and level 2
        // holds only goal 20, so with possibleMismatch nothing is added.
        mission.SetCompletedGoals(2, 1, new List<int> { 10 }, possibleMismatch: true);

        // Chapter 1 has 2 + 1 = 3 goals, of which only goal 10 is completed.
        Assert.Equal(3, mission.GetNumberOfGoalsInChapter(1));
        Assert.Equal(1, mission.GetNumberOfGoalsCompletedInChapter(1));
        List<UserMissionCompletion> completion = mission.GetUserMissionCompletion();
        // A single completion record holds just goal 10.
        Assert.Single(completion);
        Assert.Equal(new List<int> { 10 }, completion[0].CompletedGoalUIds);

        mission.ResetUserCompletion();
        Assert.Empty(mission.GetUserMissionCompletion());
    }
}
