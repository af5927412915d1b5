/*
 * Writes the chapter after UserDataManager.CurrentChapter, as a Roman numeral, once at Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextChapterNumberDisplay : MonoBehaviour
{
  //Config
  public Text NextChapterText;

  private void Awake()
  {
    NextChapterText.text = GameDataHelper.ToRoman(UserDataManager.CurrentChapter + 1);
  }
}
