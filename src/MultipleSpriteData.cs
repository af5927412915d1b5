using System;
using UnityEngine;

/// <summary>
/// One frame of a MultipleSpritesController: the sprite and how long it is shown.
/// </summary>
[Serializable]
public class MultipleSpriteData
{
    public Sprite Sprite;
    public float Delay;
}
