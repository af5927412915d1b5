// Host part, in place of a cutscene's own timeline: the scene plays for a while, then the game goes on to the next level.
using System.Collections;
using UnityEngine;

/// <summary>
/// Ends the cutscene scene it sits in after Duration seconds with UserDataManager.DoNextLevelAction.
/// </summary>
public class CutsceneEnd : MonoBehaviour
{
    public float Duration;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(Duration);
        UserDataManager.DoNextLevelAction();
    }
}
