/*
 * Fills one achievement row: the text is black if completed and gray if not, and the icon
 * controller gets sprite 1 or 0.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SingleAchievementDisplayInList : MonoBehaviour
{
    public Text Text;
    public Image Image;
    
    public void Setup(string text, bool isCompleted)
    {
        Text.text = text;
        Text.color = isCompleted ? Color.black : Color.gray;
        Image.GetComponent<MultipleSpritesController>().ForceCurrentsprite(isCompleted ? 1 : 0, 1f);
    }
}
