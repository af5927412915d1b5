/*
 * Hides the panel at Awake by setting its CanvasGroup alpha to 0; Setup yields one frame and then
 * finishes.
 */
using System.Collections;
using UnityEngine;

public class ObjectiveContainerPanel : MonoBehaviour
{
  public GameObject TypeImage;
  public Transform ItemsPanel;
  public GameObject ResultImage;

  private void Awake()
  {
    GetComponent<CanvasGroup>().alpha = 0;
  }

  public IEnumerator Setup(AimedGoal objective, GoalCompletionEnum result, bool hasResultChanged)
  {
    yield return null;
  }
}
