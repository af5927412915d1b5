/*
 * Serializable record that holds the name of one scene for a cutscene.
 */
using System;
using UnityEngine;


[Serializable]
public class Cutscene
{
    public string SceneName;
}
