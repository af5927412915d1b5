/*
 * Sets up one level button on the level-select page. It shows the level number, spins a background
 * image slowly in a random direction, and adds one indicator per goal mission. It then fades in
 * after a caller-given delay, and only to half opacity when the level is locked. Clicks pass the
 * stored chapter and level number back to the LevelSelectPage. The highlight methods drive
 * Animator triggers.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class LevelButtonController : MonoBehaviour
{
    [Header("Elements")]
    public Text NumberText;
    public GameObject Image;
    public Transform ObjectivesPanel;

    [Header("Prefabs")]
    public GameObject ObjectiveFulfilIndicatorPrefab;


    private int _chapter;
    private int _number;

    private LevelSelectPage _levelSelectPage;
    private CanvasGroup _canvasGroup;

    public void Setup(int chapter, LevelMission levelMission, LevelSelectPage levelSelectPage, float delayToShow, bool isLocked)
    {
        _chapter = chapter;
        _number = levelMission.Number;
        _levelSelectPage = levelSelectPage;

        _canvasGroup = gameObject.SafeGetComponent<CanvasGroup>();

        NumberText.text = _number.ToString();

        // Integer Random.Range excludes the maximum, so the start angle is a whole degree from 0
        // to 359.
        var rotation = Random.Range(0, 360);

        Image.transform.rotation = Quaternion.Euler(0, 0, rotation);

        var clockwise = DataHelper.RandomSign;
        var duration = Random.Range(0.02f, 0.03f);
        // In the default (fast) rotate mode 359.9 degrees is a tenth of a degree the other way, so
        // each 0.02–0.03 second loop turns the picture by 0.1 degree: a slow spin of 3 to 5
        // degrees a second. 360 would not turn it at all.
        Image.transform.DORotate(new Vector3(0, 0, rotation + clockwise * 359.9f), duration).SetLoops(-1, LoopType.Incremental);

        // Adds one indicator per goal mission under ObjectivesPanel, in the order the missions are
        // returned.
        foreach (var objectiveMission in levelMission.GetGoalMissions())
        {
            var objective = Instantiate(ObjectiveFulfilIndicatorPrefab);
            objective.transform.SetParent(ObjectivesPanel);
            var controller = objective.SafeGetComponent<ObjectiveFulfilIndicatorController>();
            if (controller != null)
            {
                controller.Setup(objectiveMission.Value);
            }
        }

        if (_canvasGroup != null)
        {
            _canvasGroup.alpha = 0;
            // Locked levels fade only to half opacity, and delayToShow lets the caller stagger the
            // buttons.
            var alpha = isLocked ?  0.5f : 1;
            _canvasGroup.DOFade(alpha, 0.4f).SetDelay(delayToShow);
        }
    }


    public void ClickHandler()
    {
        // Uses the values stored by Setup, so Setup must have run before any click.
        _levelSelectPage.OnLevelButtonClicked(_chapter, _number);
    }


    public void Highlight()
    {
        var animator = gameObject.SafeGetComponent<Animator>();
        if(animator != null)
        {
            // The Animator needs triggers named exactly "Joystick Highlighted" and "Normal"; if no
            // Animator is found, both calls do nothing.
            animator.SetTrigger("Joystick Highlighted");
        }
    }


    public void StopHighlight()
    {
        var animator = gameObject.SafeGetComponent<Animator>();
        if (animator != null)
        {
            animator.SetTrigger("Normal");
        }
    }
}
