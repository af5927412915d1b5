/*
 * Fills in the panel's version line from the application version once in Awake, and on every
 * enable makes BackgroundButton the EventSystem's selected object so navigation starts there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class AboutPanel : OverBasePanel {
    public Text TitleText;
    public Text VersionText;
    public GameObject PublisherLogo;
    public GameObject ThanksText;


    void Awake () {
        VersionText.text     = "Version " + UnityEngine.Application.version;
        PublisherLogo.SetActive (false);
        ThanksText.SetActive (true);
    }

    // When we want to display panel
    void OnEnable () {
        EventSystem.current.SetSelectedGameObject (BackgroundButton);
    }
}
