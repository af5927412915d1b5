/*
 * Each navigation method wraps its scene change in an Action and hands it to StartTransition.
 * StartTransition either runs the Action or parks it in a single pending slot until a GamePage or
 * LevelSelectPage on the same object reports that its transition has ended; Start subscribes to
 * those pages. A second navigation before the end event overwrites the parked one and raises the
 * start event again, so only the latest runs. Quit skips this handshake.
 */
using System;
using UnityEngine;

/// <summary>
/// Changes level or scene for the page beside it. A navigation first raises OnStartTransitionEvent;
/// when someone listens, the scene changes once the page answers with its OnEndTransitionEvent (its
/// cover has faded in), otherwise at once.
/// </summary>
[DisallowMultipleComponent]
public class NavigationController : MonoBehaviour
{
    #region Fields

    public bool IsInfoPanelDisplayed { get; set; }

    private Action _pendingNavigation;

    #endregion

    #region Events

    public event EventHandler OnStartTransitionEvent;

    #endregion

    #region Init

    private void Start()
    {
        GamePage gamePage = GetComponent<GamePage>();
        if (gamePage != null)
        {
            gamePage.OnEndTransitionEvent += Page_OnEndTransitionEvent;
        }

        LevelSelectPage levelSelectPage = GetComponent<LevelSelectPage>();
        if (levelSelectPage != null)
        {
            levelSelectPage.OnEndTransitionEvent += Page_OnEndTransitionEvent;
        }
    }

    #endregion

    #region Navigation

    /// <summary>
    /// The chapter and level go into UserDataManager before the transition starts, so they are
    /// already set whenever the deferred load runs.
    /// </summary>
    public void PlayLevel(int chapterNb, int levelNb)
    {
        UserDataManager.CurrentChapter = chapterNb;
        UserDataManager.CurrentLevel = levelNb;
        StartTransition(() => ApplicationHelper.LoadScene("GameScene"));
    }

    public void GoToLevelSelect()
    {
        StartTransition(() => ApplicationHelper.LoadScene("LevelSelectScene"));
    }

    public void PlayNextLevel()
    {
        StartTransition(UserDataManager.DoNextLevelAction);
    }

    public void Quit()
    {
        StoreManager.Exit(true);
    }

    private void StartTransition(Action navigation)
    {
        EventHandler handler = OnStartTransitionEvent;
        if (handler == null)
        {
            navigation();
            return;
        }

        _pendingNavigation = navigation;
        handler(this, EventArgs.Empty);
    }

    private void Page_OnEndTransitionEvent(object sender, EventArgs e)
    {
        // The slot is cleared before running, so an end event that arrives again, or with nothing
        // started, does nothing.
        Action navigation = _pendingNavigation;
        _pendingNavigation = null;
        if (navigation != null)
        {
            navigation();
        }
    }

    #endregion
}
