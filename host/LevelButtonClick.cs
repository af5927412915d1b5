// Host part, in place of the persistent onClick call that the level button prefab's inspector sets (Unity points it at each clone's own controller).
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On a level button (prefab or clone): its click calls that button's LevelButtonController.
/// </summary>
public class LevelButtonClick : MonoBehaviour
{
    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(GetComponent<LevelButtonController>().ClickHandler);
    }
}
