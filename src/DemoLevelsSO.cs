/*
 * Asset listing chapter and level pairs that Contains checks for a match.
 */
using System;
using System.Linq;

using UnityEngine;

[Serializable]
public class DemoLevel
{
    public int ChapterNumber;
    public int LevelNumber;
}

[Serializable]
public class DemoLevelsSO : ScriptableObject
{
    public DemoLevel[] DemoLevels;

    public bool Contains(int chapterNumber, int levelNumber)
    {
        // Returns true when one or more entries match both numbers, so duplicate entries do not
        // change the result; a null DemoLevels array makes LINQ Count throw.
        return DemoLevels.Count(z => z.ChapterNumber == chapterNumber && z.LevelNumber == levelNumber) > 0;
    }
}
