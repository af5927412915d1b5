/// <summary>
/// Achievements: every goal, 50/100/150 goals, and per chapter every swim-out goal and every goal
/// (GameDataHelper gives the chapter ones).
/// </summary>
public enum AchievementEnum
{
    All_Objectives,
    Objectives_50,
    Objectives_100,
    Objectives_150,
    All_SwimOuts_Chapter_1,
    All_SwimOuts_Chapter_2,
    All_SwimOuts_Chapter_3,
    All_Objectives_Chapter_1,
    All_Objectives_Chapter_2,
    All_Objectives_Chapter_3
}
