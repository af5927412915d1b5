/*
 * Builds a row of completion indicators, one per goal, and fades the whole button in or out. Init
 * must run first: it creates the indicators that UpdateCompletionAtIndex later looks up by child
 * index. Init also sets the IsInitialized flag. Show and Hide kill any running fade before
 * starting their own, so a quick switch between them does not leave two fades fighting.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GoalsButtonController : MonoBehaviour
{
    public Transform GoalsCompletionPanel;

    [Header("Prefabs")]
    public GameObject IndicatorPrefab;

    private CanvasGroup _canvasGroup;
    private bool _initialized;


    //------------------------------------------------------------------------
    // UNITY API
    //------------------------------------------------------------------------
    private void Awake()
    {
        _canvasGroup = gameObject.GetComponent<CanvasGroup>();
        _initialized = false;
    }


    //------------------------------------------------------------------------
    // PUBLIC METHODS
    //------------------------------------------------------------------------
    public void Init(List<GoalCompletionEnum> goalsCompletion)
    {
        foreach (var goalCompletion in goalsCompletion)
        {
            // Indicators are appended after any existing children in list order, so with an empty
            // panel a child index matches the list index that UpdateCompletionAtIndex takes.
            var indicator = Instantiate(IndicatorPrefab);
            indicator.transform.SetParent(GoalsCompletionPanel);
            var controller = indicator.SafeGetComponent<ObjectiveFulfilIndicatorController>();
            if (controller != null)
            {
                controller.Setup(goalCompletion);
            }

            var rectTransform = indicator.GetComponent<RectTransform>();
            // SetParent keeps the world transform, so the local scale is reset to one after
            // reparenting.
            rectTransform.localScale = Vector3.one;

            var layoutElement = indicator.SafeGetComponent<LayoutElement>();

            if (layoutElement != null)
            {
                // The rect takes the layout's preferred size; with no LayoutElement, the prefab's
                // own size stays.
                rectTransform.sizeDelta = new Vector2(layoutElement.preferredWidth, layoutElement.preferredHeight);
            }
        }

        // This is set only after every indicator exists.
        _initialized = true;
    }


    public bool IsInitialized
    {
        get { return _initialized; }
    }


    public void Show()
    {
        if (_canvasGroup != null)
        {
            _canvasGroup.DOKill();
            _canvasGroup.alpha = 0;
            // Starts from transparent each time and fades in over 0.5 seconds after a 1-second
            // delay.
            _canvasGroup.DOFade(1, 0.5f).SetDelay(1);
        }
    }


    public void Hide()
    {
        if (_canvasGroup != null)
        {
            _canvasGroup.DOKill();
            _canvasGroup.DOFade(0, 0.2f);
        }
    }


    public void UpdateCompletionAtIndex(int index, GoalCompletionEnum goalCompletion)
    {
        var controller = GoalsCompletionPanel.GetChild(index).GetComponent<ObjectiveFulfilIndicatorController>();
        if (controller != null)
        {
            // A child without the controller is skipped; the update animation runs as a coroutine
            // on this object.
            StartCoroutine(controller.DoAnimationUpdateCompletion(goalCompletion));
        }
    }
}
