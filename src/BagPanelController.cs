/*
 * Manages a row of inventory slot buttons that Init builds as empty slots; they are then filled
 * and emptied in place by index. Each slot's BagItemController.Index must equal its child position
 * under ButtonsPanel: AddMolusButton and RemoveMolusButtonAtIndex look slots up by child position,
 * and removal and the single-slot highlight methods also check the stored Index. Clicks become
 * MolusClickedEvent carrying the slot index, and the bag's CanvasGroup fades between hidden,
 * enabled and dimmed disabled states. Navigation helpers walk child positions and skip empty
 * slots.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;


public class BagPanelController : MonoBehaviour {
    public GameObject MolusButtonPrefab;
    public Transform  ButtonsPanel;

    // * Privates
    private CanvasGroup _canvasGroup;
    /// <summary>
    /// True between Show and Hide. Enable/DisableActions only retween alpha while it is true, so a
    /// hidden bag stays invisible.
    /// </summary>
    private bool _isDisplayed;


    // * Builtins
    void Awake () {
        _canvasGroup = gameObject.GetComponent<CanvasGroup> ();
        // Starts invisible; nothing shows until Show is called.
        _canvasGroup.alpha = 0.0f;
        _isDisplayed = false;
    }


    // * Initialisation Methods
    public void Init (int nbSlots) {
        // In this class slots are only added here, so the slot count is fixed at nbSlots after
        // Init.
        for (int i = 0; i < nbSlots; i++) {
            AddEmptySlot ();
        }
    }

    // * Private Methods
    void AddEmptySlot () {
        GameObject newMolusButton = Instantiate (MolusButtonPrefab);
        newMolusButton.name = "[Empty Bag Slot]";
        newMolusButton.transform.SetParent (ButtonsPanel);
        BagItemController buttonController = newMolusButton.SafeGetComponent<BagItemController> ();
        // The index is read after SetParent, so childCount - 1 is the new slot's own position: the
        // third slot added gets 2.
        buttonController.SetupEmpty (ButtonsPanel.childCount - 1);
        // The lambda captures this slot's controller, so a click reports whatever Index the slot
        // holds at click time.
        buttonController.GetComponent<Button> ().onClick.AddListener (() => OnMolusButton (buttonController));
    }


    // * Public Methods
    // We will use bind the click delegate to Molus click, send the new object reference, and retrieve the index via its BagItemController component
    public void AddMolusButton (int index, Sprite sprite, int activationNb) {
        // Reuses the existing slot at that child position rather than creating one; its Index
        // stays as set by SetupEmpty.
        GameObject newMolusButton = ButtonsPanel.GetChild (index).gameObject;
        newMolusButton.name = sprite.name + " Button";
        BagItemController buttonController = newMolusButton.SafeGetComponent<BagItemController> ();
        buttonController.Setup (sprite, activationNb);
    }

    public virtual void RaiseMolusClickedEvent (int index) {
        // With no subscribers the click is dropped.
        if (MolusClickedEvent != null) {
            MolusClickedEvent (this, new IntEventArgs (index));
        }
    }

    void OnMolusButton (BagItemController buttonController) {
        RaiseMolusClickedEvent (buttonController.Index);
    }

    public void RemoveMolusButtonAtIndex (int index) {
        GameObject buttonToRemove = ButtonsPanel.GetChild (index).gameObject;
        BagItemController buttonController = buttonToRemove.GetComponent<BagItemController> ();
        // A slot whose stored Index differs from its position is left untouched, with no error.
        if (buttonController.Index != index) {
            return;
        }
        buttonController.SetupEmpty (index);
    }

    public IEnumerator DoWaitHighlightMolusButtonAtIndex (int index) {
        BagItemController buttonController = ButtonsPanel.GetChild (index).gameObject.GetComponent<BagItemController> ();
        // Unlike removal, a mismatch here throws instead of being ignored.
        if (buttonController.Index != index) {
            throw new Exception ("Incoherent Synchronization between MolusButtonPanel indexes and _activableMolus indexes");
        }
        buttonController.StartHighlight ();
        // Yields one frame so callers can run this as a coroutine step after the shake starts.
        yield return null;
    }


    public void StopHighlightMolusButtons () {
        for (int i = 0; i < ButtonsPanel.childCount; i++) {
            ButtonsPanel.GetChild (i).gameObject.GetComponent<BagItemController> ().StopHighlight ();
        }
    }


    public void StartHighlightSelection (int index) {
        BagItemController buttonController = ButtonsPanel.GetChild (index).gameObject.GetComponent<BagItemController> ();
        if (buttonController.Index != index) {
            throw new Exception ("Incoherent Synchronization between MolusButtonPanel indexes and _activableMolus indexes");
        }
        buttonController.StartHighlightSelection ();
    }


    public void StopHighlightSelection (float duration) {
        for (int i = 0; i < ButtonsPanel.childCount; i++) {
            ButtonsPanel.GetChild (i).gameObject.GetComponent<BagItemController> ().StopHighlightSelection (duration);
        }
    }


    public void UpdateDisplay (int index, int activationNb) {
        
        // Search for the bag item (we cannot use index because empty item are scattered between filled items)
        for (int i = 0; i < ButtonsPanel.childCount; i++) {
            BagItemController bagItemController = ButtonsPanel.GetChild (i).gameObject.GetComponent<BagItemController> ();
            // Every slot with a matching Index gets updated, not only the first one found.
            if (bagItemController.Index == index) {
                // Update badge to display the new activation number
                bagItemController.UpdateBadge (activationNb);
            }
        }
    }


    public void Show () {
        _isDisplayed = true;
        _canvasGroup.DOKill ();
        // Restarting from 0 makes every Show replay the full fade, even when the bag was already
        // visible.
        _canvasGroup.alpha = 0.0f;
        // The interactable flag doubles as the enabled state: a disabled bag fades in only to
        // BagDisabledAlpha (0.5 by default) over BagFadeInDuration.
        if (_canvasGroup.interactable) {
            _canvasGroup.DOFade (1.0f, ScriptableObjectsManager.Settings.BagFadeInDuration);
        } else {
            _canvasGroup.DOFade (ScriptableObjectsManager.Settings.BagDisabledAlpha, ScriptableObjectsManager.Settings.BagFadeInDuration);
        }
    }

    public void Hide () {
        _isDisplayed = false;
        _canvasGroup.DOKill ();
        _canvasGroup.DOFade (0.0f, ScriptableObjectsManager.Settings.BagFadeOutDuration);
    }


    /// <summary>
    /// Counts the non-empty slots; filled, empty, filled gives 2.
    /// </summary>
    public int NbActions {
        get {
            int result = 0;
            for (int i = 0; i < ButtonsPanel.childCount; i++) {
                GameObject actionObj = ButtonsPanel.GetChild(i).gameObject;
                BagItemController actionController = actionObj.GetComponent<BagItemController> ();
                if (! actionController.IsEmpty) {
                    result ++;
                }
            }
            return result;
        }
    }

    public int FirstActionIndex {
        get {
            for (int i = 0; i < ButtonsPanel.childCount; i++) {
                GameObject actionObj = ButtonsPanel.GetChild(i).gameObject;
                BagItemController actionController = actionObj.GetComponent<BagItemController> ();
                if (! actionController.IsEmpty) {
                    return i;
                }
            }
            // -1 means every slot is empty.
            return -1;
        }
    }

    /// <summary>
    /// Scans child positions after referenceIndex, skipping empty slots. With filled, empty,
    /// filled, NextActionIndex(0) is 2 and NextActionIndex(2) is -1; passing -1 behaves like
    /// FirstActionIndex.
    /// </summary>
    public int NextActionIndex (int referenceIndex) {
        for (int i = referenceIndex + 1; i < ButtonsPanel.childCount; i++) {
            GameObject actionObj = ButtonsPanel.GetChild(i).gameObject;
            BagItemController actionController = actionObj.GetComponent<BagItemController> ();
            if (! actionController.IsEmpty) {
                return i;
            }
        }
        return -1;
    }

    public int PreviousActionIndex (int referenceIndex) {
        // Scans backwards; from position 0 the loop never runs and -1 is returned.
        for (int i = referenceIndex - 1; i > -1; i--) {
            GameObject actionObj = ButtonsPanel.GetChild(i).gameObject;
            BagItemController actionController = actionObj.GetComponent<BagItemController> ();
            if (! actionController.IsEmpty) {
                return i;
            }
        }
        return -1;
    }


    public void EnableActions () {
        // The flag is set even while hidden, so the next Show picks the right target alpha.
        _canvasGroup.interactable = true;
        if (_isDisplayed) {
            _canvasGroup.DOKill ();
            _canvasGroup.DOFade (1.0f, 0.2f);
        }
        for (int i = 0; i < ButtonsPanel.childCount; i++) {
            ButtonsPanel.GetChild (i).gameObject.GetComponent<BagItemController> ().EnableActions ();
        }
    }

    public void DisableActions () {
        // Dims to BagDisabledAlpha over 0.2 s only while displayed; each slot also pauses its
        // background spin.
        _canvasGroup.interactable = false;
        if (_isDisplayed) {
            _canvasGroup.DOKill ();
            _canvasGroup.DOFade (ScriptableObjectsManager.Settings.BagDisabledAlpha, 0.2f);
        }
        for (int i = 0; i < ButtonsPanel.childCount; i++) {
            ButtonsPanel.GetChild (i).gameObject.GetComponent<BagItemController> ().DisableActions ();
        }
    }

    // * Events
    public event EventHandler MolusClickedEvent;
}
