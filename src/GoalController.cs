/*
 * Shows one goal's completion state as an icon and passes each of its aims to an AimController
 * under AimsPanel. Setup picks the sprite from the completion value, fills the aim slots, and then
 * snaps the panel's x position. The sprite fields are inspector-assigned and read only through
 * GetMatchingSprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoalController : MonoBehaviour
{
    [Header("Elements")]
    public Transform AimsPanel;
    public Image GoalCompletionImage;

    [Header("Sprites")]
    public Sprite CompletedSprite;
    public Sprite UnknownSprite;
    public Sprite WillFailSprite;
    public Sprite WillSucceedSprite;



    //------------------------------------------------------------------------
    // PUBLIC METHODS
    //------------------------------------------------------------------------
    public void Setup(AimedGoal goal)
    {
        GoalCompletionImage.sprite = GetMatchingSprite(goal.GoalCompletion);
        GoalCompletionImage.gameObject.SetActive(true);

        // Aims fill the panel's children backwards from index 4, so every index used needs a
        // child: five aims use children 4 down to 0.
        var index = 4;
        foreach (var aim in goal.Aims)
        {
            AimsPanel.GetChild(index).gameObject.GetComponent<AimController>().Setup((BaseAim)aim);
            index--;
        }

        var position = transform.position;
        // Floors the world x to a whole unit, so 12.7 becomes 12; y and z are left untouched.
        position.x = Mathf.Floor(position.x);
        transform.position = position;
    }


    //------------------------------------------------------------------------
    // INTERNAL
    //------------------------------------------------------------------------

    private Sprite GetMatchingSprite(GoalCompletionEnum goalCompletion)
    {
        switch (goalCompletion)
        {
            case GoalCompletionEnum.Completed:
                return CompletedSprite;
            case GoalCompletionEnum.Unknown:
                return UnknownSprite;
            case GoalCompletionEnum.WillFail:
                return WillFailSprite;
            case GoalCompletionEnum.WillSucceed:
                return WillSucceedSprite;
            // Any other value falls back to the unknown sprite.
            default:
                return UnknownSprite;
        }

    }
}
