/*
 * Maps a GoalCompletionEnum to one of four sprites and shows it on this object's Image. It can set
 * the sprite at once through Setup or SetResultImage, or reveal it by blinking through a
 * coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveFulfilIndicatorController : MonoBehaviour
{
  //Config
  public Sprite CompletedSprite;

  public Sprite UnknownSprite;
  public Sprite WillFailSprite;
  public Sprite WillSucceedSprite;

  public void Setup(GoalCompletionEnum goalCompletion)
  {
    SetResultImage(goalCompletion);
  }

  public void SetResultImage(GoalCompletionEnum goalCompletion)
  {
    gameObject.SafeGetComponent<Image>().sprite = GetMatchingSprite(goalCompletion);
  }

  public IEnumerator DoAnimationUpdateCompletion(GoalCompletionEnum goalCompletion)
  {
    Image image = gameObject.SafeGetComponent<Image>();

    // Runs seven steps of 0.1s each. Even steps show the result sprite and odd steps show
    // UnknownSprite, so it blinks three times and ends on the result at i = 6, after about 0.7s.
    for (int i = 0; i < 7; i++)
    {
      if (i % 2 == 1)
      {
        image.sprite = UnknownSprite;
      }
      else
      {
        image.sprite = GetMatchingSprite(goalCompletion);
      }

      yield return new WaitForSeconds(0.1F);
    }
  }

  private Sprite GetMatchingSprite(GoalCompletionEnum goalCompletion)
  {
    switch (goalCompletion)
    {
      case GoalCompletionEnum.Completed:
        return CompletedSprite;

      case GoalCompletionEnum.WillFail:
        return WillFailSprite;

      case GoalCompletionEnum.WillSucceed:
        return WillSucceedSprite;

      // Unknown and any value not listed here fall back to UnknownSprite.
      case GoalCompletionEnum.Unknown:
      default:
        return UnknownSprite;
    }
  }
}
