/*
 * Pops up a text notification that fades in, holds, fades out and then hides itself. It turns its
 * parent on if needed, and turns the parent off again only if the parent was inactive before.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class AchievementsNotificationPanel : MonoBehaviour {
    public Text Text;


    public void Show (string text){
        bool wasParentActive = transform.parent.gameObject.activeInHierarchy;
        transform.parent.gameObject.SetActive (true);
        gameObject.SetActive (true);
        Text.text = text;
        CanvasGroup canvasGroup = GetComponent<CanvasGroup> ();
        // Timing is a 0.3 s fade in, a 3 s delay and a 0.3 s fade out, so the text stays about 3.6
        // s on screen.
        DOTween.Sequence ()
            .Append (canvasGroup.DOFade (1, 0.3f))
            .Append (canvasGroup.DOFade (0, 0.3f).SetDelay (3.0f))
            .OnComplete (() => {
                gameObject.SetActive (false);
                if (! wasParentActive) {
                    transform.parent.gameObject.SetActive (false);
                }
            });
    }
}
