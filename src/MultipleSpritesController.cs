/*
 * Shows the frames in Data on a SpriteRenderer and/or a UI Image, applying each frame after its
 * Delay times a multiplier through a coroutine. Each scheduled change gets a new call ID, stored
 * in _runningCalls. A coroutine applies its frame only if its ID is still listed there, so
 * clearing the list cancels pending changes without stopping the coroutines. GoToNextSprite,
 * GoToPreviousSprite and PlaySequence refuse to schedule anything while a change is pending and
 * instead log a warning naming the object and up to two parents. ForceCurrentsprite cancels
 * whatever is pending and schedules its own change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

[DisallowMultipleComponent]
public class MultipleSpritesController : MonoBehaviour
{
    public bool Loop = true;
    public MultipleSpriteData[] Data;
    private SpriteRenderer _spriteRenderer;
    private Image _image;

    /// <summary>
    /// Serialized so the current frame survives Instantiate when the object is cloned; pending
    /// calls are not, since their coroutines are not cloned either.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private int _currentIndex;
    /// <summary>
    /// Source of call IDs. It is incremented for each scheduled change and never reset, so an ID
    /// from a cancelled call is never reused.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private int _currentCallIndex;
    /// <summary>
    /// IDs of changes that are scheduled but not yet applied or cancelled. A non-empty list means a
    /// change is in progress.
    /// </summary>
    private List<int> _runningCalls = new List<int>();

    void Awake()
    {
        // Either component may be missing; the coroutine writes only to the ones found.
        _spriteRenderer = gameObject.SafeGetComponent<SpriteRenderer>();
        _image = gameObject.SafeGetComponent<Image>();
    }

    /// <summary>
    /// Deactivation stops the pending coroutines, so their calls are dropped with them.
    /// </summary>
    void OnDisable()
    {
        _runningCalls.Clear();
    }

    public void GoToNextSprite(float delayMultiplicator = 1.0f)
    {
        if (Data.Length > 0)
        {
            if (_runningCalls.Count == 0)
            {
                // Going past the last frame wraps to 0 when Loop is set. Otherwise the index steps
                // back to the last frame. For example, with 3 frames and current index 2, the next
                // index is 0 with Loop, or 2 without Loop, which re-applies the last frame after
                // its delay.
                int nextIndex = _currentIndex + 1;
                if (nextIndex >= Data.Length)
                {
                    if (this.Loop)
                    {
                        nextIndex = 0;
                    }
                    else
                    {
                        nextIndex--;
                    }
                }
                // The ID is registered before the coroutine starts so that the coroutine finds it
                // after its wait.
                _currentCallIndex++;
                _runningCalls.Add(_currentCallIndex);
                StartCoroutine(DoWaitGoToSpriteIndex(_currentCallIndex, nextIndex, delayMultiplicator));
            }
            else
            {
                var parents = "(" + this.name;
                if (this.transform.parent != null)
                {
                    parents += ", son of :" + this.transform.parent.name;
                    if (this.transform.parent.parent != null)
                    {
                        parents += ", son of :" + this.transform.parent.parent.name;
                    }
                }
                parents += ")";

                DebugHelper.LogWarning("MultipleSpritesController Error : Trying to SetNextSprite while sprite is already changing (" + parents + ")");
            }
        }
    }

    public void GoToPreviousSprite(float delayMultiplicator = 1.0f)
    {
        if (Data.Length > 0)
        {
            if (_runningCalls.Count == 0)
            {
                // Going before the first frame wraps to the last frame when Loop is set; otherwise
                // it stays at 0.
                int nextIndex = _currentIndex - 1;
                if (nextIndex < 0)
                {
                    if (this.Loop)
                    {
                        nextIndex = Data.Length - 1;
                    }
                    else
                    {
                        nextIndex = 0;
                    }
                }
                _currentCallIndex++;
                _runningCalls.Add(_currentCallIndex);
                StartCoroutine(DoWaitGoToSpriteIndex(_currentCallIndex, nextIndex, delayMultiplicator));
            }
            else
            {
                var parents = "(" + this.name;
                if (this.transform.parent != null)
                {
                    parents += ", son of :" + this.transform.parent.name;
                    if (this.transform.parent.parent != null)
                    {
                        parents += ", son of :" + this.transform.parent.parent.name;
                    }
                }
                parents += ")";

                DebugHelper.LogWarning("MultipleSpritesController Error : Trying to SetNextSprite while sprite is already changing (" + parents + ")");
            }
        }
    }

    /// <summary>
    /// Schedules up to nbSpritesToPlay changes at once. Each change waits its own frame's delay
    /// counted from this call, not from the previous change. A count of 0 or less schedules
    /// nothing.
    /// </summary>
    public void PlaySequence(int nbSpritesToPlay, float delayMultiplicator = 1.0f)
    {
        if (Data.Length > 0)
        {
            if (_runningCalls.Count == 0)
            {
                int p = 0;
                int nextIndex = _currentIndex;

                for (p = 0; p < nbSpritesToPlay; p++)
                {
                    nextIndex++;
                    // Without Loop, scheduling stops at the end of Data. For example, with 4
                    // frames, current index 2 and a count of 3, Loop schedules frames 3, 0 and 1,
                    // while no Loop schedules only frame 3.
                    if (nextIndex >= Data.Length)
                    {
                        if (this.Loop)
                        {
                            nextIndex = 0;
                        }
                        else
                        {
                            break;
                        }
                    }

                    _currentCallIndex++;
                    _runningCalls.Add(_currentCallIndex);
                    StartCoroutine(DoWaitGoToSpriteIndex(_currentCallIndex, nextIndex, delayMultiplicator));
                }
            }
            else
            {
                var parents = "(" + this.name;
                if (this.transform.parent != null)
                {
                    parents += ", son of :" + this.transform.parent.name;
                    if (this.transform.parent.parent != null)
                    {
                        parents += ", son of :" + this.transform.parent.parent.name;
                    }
                }
                parents += ")";

                DebugHelper.LogWarning("MultipleSpritesController Error : Trying to SetNextSprite while sprite is already changing (" + parents + ")");
            }
        }
    }

    private IEnumerator DoWaitGoToSpriteIndex(int callID, int index, float delayMultiplicator = 1.0f)
    {
        if (Data.Length > 0)
        {
            // The index must be valid for Data; every caller computes or checks it against
            // Data.Length.
            float delay = Data[index].Delay * delayMultiplicator;
            yield return new WaitForSeconds(delay);

            // A change whose ID was removed by OnDisable or ForceCurrentsprite is dropped after
            // its wait.
            if (_runningCalls.Contains(callID))
            {
                _runningCalls.Remove(callID);
                // _currentIndex changes only when a frame is actually shown, so the next and
                // previous steps are computed from the displayed frame.
                _currentIndex = index;

                if (_spriteRenderer != null)
                {
                    _spriteRenderer.sprite = Data[_currentIndex].Sprite;
                }
                if (_image != null)
                {
                    _image.sprite = Data[_currentIndex].Sprite;
                }
            }
        }
    }

    public void ForceCurrentsprite(int index, float delayMultiplicator = 1.0f)
    {
        // Out-of-range indexes, including any index when Data is empty, are logged and ignored.
        if (index < 0 || index >= Data.Length)
        {
            DebugHelper.LogWarning("ChangeCurrentIndex with a spriteIndex (" + index + ") < 0 || > Data.Length (" + Data.Length + ") ==> ignoring.");
            return;
        }
        
        // Cancels every pending change; those coroutines still finish their wait but then find
        // their IDs gone.
        _runningCalls.Clear();
        _currentCallIndex++;
        _runningCalls.Add(_currentCallIndex);
        StartCoroutine(DoWaitGoToSpriteIndex(_currentCallIndex, index, delayMultiplicator));
    }
}
