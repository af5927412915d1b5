/// <summary>
/// Stores that hold achievements. None is wired in this build: AchievementsManager keeps no store,
/// so achievements are kept locally.
/// </summary>
public enum StoreWithAchievementEnum
{
}
