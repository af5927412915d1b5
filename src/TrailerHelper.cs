/*
 * Captures a start and end camera position with orthographic size, then plays a DOTween move and
 * zoom between them over Duration seconds after a one-second delay. Function keys capture, play
 * and jump to either end. Other keys nudge the main camera, change Duration, zoom with the mouse
 * wheel and toggle the UI canvas. The component disables itself on Awake, so none of this runs
 * until it is enabled again.
 */
using UnityEngine;
using DG.Tweening;

using UnityEngine.EventSystems;

[DisallowMultipleComponent]
[RequireComponent(typeof(Camera))]
public class TrailerHelper : MonoBehaviour
{
    public GameObject UICanvas;
    public Vector3    StartPos;
    public Vector3    EndPos;
    public float      StartZoom;
    public float      EndZoom;
    public float      Duration = 15f;
    public Ease       Easing = Ease.InOutSine;

    void Awake()
    {
        if (this.isActiveAndEnabled)
        {
            this.enabled = false;
            DebugHelper.LogWarning ("Deactivating Trailer Helper component");
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.F12))
        {
            ToggleUICanvas();
        }
        if (Input.GetKeyUp(KeyCode.F1))
        {
            SetStart();
        }
        if (Input.GetKeyUp(KeyCode.F2))
        {
            SetEnd();
        }
        if (Input.GetKeyUp(KeyCode.F3))
        {
            Go();
        }
        if (Input.GetKeyUp(KeyCode.F4))
        {
            GoToStart();
        }
        if (Input.GetKeyUp(KeyCode.F5))
        {
            GoToEnd();
        }

        // move camera
        Vector3 newPos = Camera.main.transform.position;
        if (Input.GetKey(KeyCode.F6))
        {
            // Moves 0.015 units per frame while held, so the speed follows the frame rate. This
            // moves Camera.main, while Set, GoTo and Go use this object's transform; the two agree
            // only when this camera is the main camera.
            newPos.x -= 0.015f;
        }
        if (Input.GetKey(KeyCode.F7))
        {
            newPos.x += 0.015f;
        }
        if (Input.GetKey(KeyCode.F8))
        {
            newPos.y -= 0.015f;
        }
        if (Input.GetKey(KeyCode.F9))
        {
            newPos.y += 0.015f;
        }
        Camera.main.transform.position = newPos;

        // change duration
        if (Input.GetKeyUp(KeyCode.KeypadPlus))
        {
            // Duration steps by one second and stays within 1 to 20.
            Duration = Mathf.Min(Duration + 1f, 20f);
        }
        if (Input.GetKeyUp(KeyCode.KeypadMinus))
        {
            Duration = Mathf.Max(Duration - 1f, 1f);
        }

        // mouse wheel zoom

        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (scroll < 0)
        {
            // While the wheel turns, each frame changes the orthographic size by 0.2. Scrolling
            // down shrinks it to no less than 1, a closer view, and scrolling up grows it to at
            // most 25.
            Camera.main.orthographicSize = Mathf.Max(Camera.main.orthographicSize - 0.2f, 1f);
        }
        if (scroll > 0)
        {
            Camera.main.orthographicSize = Mathf.Min(Camera.main.orthographicSize + 0.2f, 25f);
        }
    }

    public void Go()
    {
        // Killing earlier tweens on the transform and camera first lets Go restart cleanly when
        // pressed mid-move.
        DOTween.Kill(transform);
        transform.position = StartPos;
        transform.DOMove(EndPos, Duration).SetEase(Easing).SetDelay(1f);

        DOTween.Kill(Camera.main);
        Camera.main.orthographicSize = StartZoom;
        Camera.main.DOOrthoSize(EndZoom, Duration).SetEase(Easing).SetDelay(1f);
    }
    public void SetStart()
    {
        StartPos = transform.position;
        StartZoom = Camera.main.orthographicSize;
    }
    public void GoToStart()
    {
        transform.position            = StartPos;
        Camera.main.orthographicSize  = StartZoom;
    }
    public void SetEnd()
    {
        EndPos = transform.position;
        EndZoom = Camera.main.orthographicSize;
    }
    public void GoToEnd()
    {
        transform.position = EndPos;
        Camera.main.orthographicSize = EndZoom;
    }
    public void ToggleUICanvas()
    {
        UICanvas.SetActive(!UICanvas.activeInHierarchy);
    }
}
