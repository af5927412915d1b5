/*
 * Asset that holds badge sprites in an array that starts with five empty slots.
 */
using UnityEngine;

[System.Serializable]
public class BadgesSO : ScriptableObject
{
    public Sprite[] Sprites = new Sprite[5];
}
