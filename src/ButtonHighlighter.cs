/*
 * Enlarges whichever direct child Button or Toggle is currently selected and shrinks the last one
 * back. Start records each child's original sizeDelta once. Update then checks the EventSystem's
 * selection every frame. When the selection changes, it tweens the new one to that size times
 * ScaleFactor and the old one back to its recorded size. _previous is the state shared between
 * Update and OnDisable, so that a selection is only acted on when it changes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonHighlighter : MonoBehaviour
{
    /// <summary>
    /// This multiplies the recorded sizeDelta, not the transform scale: with 1.2, a 200×60 button
    /// grows to 240×72.
    /// </summary>
    public float ScaleFactor = 1.2f;
    /// <summary>
    /// This is the selectable last passed to Highlight, which is the one to restore when the
    /// selection moves or clears.
    /// </summary>
    private Selectable _previous;

    //------------------------------------------------------------------------
    // INTERNAL
    //------------------------------------------------------------------------
    private System.Collections.Generic.Dictionary<Selectable, Vector2> _sizes;


    //------------------------------------------------------------------------
    // UNITY API
    //------------------------------------------------------------------------
    private void Start()
    {
        _sizes = new System.Collections.Generic.Dictionary<Selectable, Vector2>();

        // Enumerating a Transform visits direct children only, so deeper buttons are not tracked.
        foreach (Transform child in transform)
        {
            var button = child.GetComponent<Button>();

            if (button != null)
            {
                var rectTransform = button.GetComponent<RectTransform>();
                _sizes.Add(button, rectTransform.sizeDelta);
            }

            var toggle = child.GetComponent<Toggle>();

            if (toggle != null)
            {
                var rectTransform = toggle.GetComponent<RectTransform>();
                _sizes.Add(toggle, rectTransform.sizeDelta);
            }
        }
    }


    private void Update()
    {
        // Does nothing until Start has filled the map; if no child had a Button or Toggle, this
        // stays idle for good.
        if (_sizes!=null && _sizes.Count>0)
        {
            var selectedObject = EventSystem.current.currentSelectedGameObject;

            // With nothing selected, the previous one is restored and forgotten, so selecting it
            // again counts as a new selection.
            if (selectedObject == null)
            {
                if (_previous != null)
                {
                    UnHighlight(_previous);
                    _previous = null;
                }

                return;
            }


            var button = selectedObject.GetComponent<Button>();

            if (button != null)
            {

                // Reacting only to a change starts the tweens once per selection rather than every
                // frame.
                if (button != _previous)
                {
                    Highlight(button);

                    if (_previous != null)
                    {
                        UnHighlight(_previous);
                    }

                    _previous = button;
                }

                return;
            }

            // A selection with neither component falls through without touching _previous, so the
            // last highlighted item stays enlarged.
            var toggle = selectedObject.GetComponent<Toggle>();

            if (toggle != null)
            {

                if (toggle != _previous)
                {
                    Highlight(toggle);

                    if (_previous != null)
                    {
                        UnHighlight(_previous);
                    }

                    _previous = toggle;
                }

                return;
            }
        }
    }


    /// <summary>
    /// _previous is cleared after restoring it, so after re-enabling, the still-selected button is
    /// highlighted again.
    /// </summary>
    private void OnDisable()
    {
        if (_previous != null)
        {
            UnHighlight(_previous);
            _previous = null;
        }
    }


    //------------------------------------------------------------------------
    // PRIVATE METHODS
    //------------------------------------------------------------------------
    private void Highlight(Selectable selectable)
    {
        if (_sizes.ContainsKey(selectable))
        {
            // This scales from the recorded size rather than the current one, so repeated
            // highlights never compound; each tween takes 0.2 seconds.
            selectable.GetComponent<RectTransform>().DOSizeDelta(_sizes[selectable] * ScaleFactor, 0.2f);
        }
    }


    //------------------------------------------------------------------------
    // PRIVATE METHODS
    //------------------------------------------------------------------------
    private void UnHighlight(Selectable selectable)
    {
        if (_sizes.ContainsKey(selectable))
        {
            selectable.GetComponent<RectTransform>().DOSizeDelta(_sizes[selectable], 0.2f);
        }
    }
}
