using UnityEngine;

public class CycleThroughPortals : MonoBehaviour
{
    private GameView _gameView;
    /// <summary>
    /// Looked up lazily by scene object name; throws if no object with that name exists.
    /// </summary>
    public GameView GameView
    {
        get
        {
            if (_gameView == null)
            {
                GameObject sceneControllerGO = GameObject.Find("Scene Controllers");
                _gameView = sceneControllerGO.GetComponent<GameView>();
            }
            return _gameView;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
