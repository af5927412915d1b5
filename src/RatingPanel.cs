/*
 * Uses OverBasePanel's Show, Hide and close event unchanged, adding no members.
 */
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RatingPanel : OverBasePanel
{
}
