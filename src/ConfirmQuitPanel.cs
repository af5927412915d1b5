/*
 * Extends OverBasePanel with a serialized no-button object and a Rewired player field.
 */
using Rewired;
using UnityEngine;

public class ConfirmQuitPanel : OverBasePanel
{
    [SerializeField]
    private GameObject _noButton;


    private Player _player;
}
