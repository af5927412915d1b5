using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Represents a single Level data to be loaded
/// </summary>
public class Level
{
    public int Number;                          // Level index starting at 1
    public int Chapter;                            // Level's chapter starting at 1
    public int Width;                           // Level's box width in tiles
    public int Height;                          // Level's box height in tiles
    public int TMXVersionNumber;          // TMX version needed to load the level
    public int NbInventorySlots;

    public Ground[,] Grounds;                 // Ground definition
    public List<BaseItem> Decos;             // List of Deco objects

    public List<Pool> Pools { get; private set; }  // All the pools

    public List<Portal> Portals;              // List of portal objects

    public Character Hero;                  // Character of the player

    public Vector3 CameraInitialPos;        // Camera initial position
    public float CameraInitialZoomLevel;        // Camera initial zoom level

    public List<AimedGoal> Goals;                // List of goal entities

    public Level(int chapter, int number, int width, int height, int nbInventorySlots)
    {
        Number = number;
        Chapter = chapter;

        Width = width;
        Height = height;

        NbInventorySlots = nbInventorySlots;

        // Indexed [x, y]: x runs 0..Width-1 and y runs 0..Height-1. Every cell starts null.
        Grounds = new Ground[Width, Height];
        Decos = new List<BaseItem>();

        Portals = new List<Portal>();

        Pools = new List<Pool>();

        Goals = new List<AimedGoal>();
    }

    public Pool GetPool(int poolId)
    {
        // Returns null when no pool has this id. SingleOrDefault throws InvalidOperationException
        // when two pools share it.
        return Pools.SingleOrDefault(p => p.Id == poolId);
    }

    /// <summary>
    /// Chapter 2, level 15 gives 2015. Hashes stay distinct only while Number is below 1000.
    /// </summary>
    public override int GetHashCode()
    {
        // Unique hashcode for each level so that we can use it as a dictionary key (for example)
        return (Chapter * 1000) + Number;
    }

    public override string ToString()
    {
        return string.Format("{0}-{1}", Chapter, Number);
    }

    /// <summary>
    /// Returns a string describing the current Goals configuration
    /// </summary>
    /// <returns>The goals.</returns>
    public string LogGoals()
    {
        // Stays empty when Goals is null or empty. Null goals and null Aims lists add no text.
        string message = "";
        if (Goals != null)
        {
            int count = Goals.Count;
            for (int i = 0; i < count; i++)
            {
                AimedGoal currentGoal = Goals[i];
                if (currentGoal != null)
                {
                    // Output looks like "Goal at index 0: INDEX=.., UID=.. \"a\" + \"b\" / Goal at
                    // index 1: ...". Aims are joined by " + " and goals by " / ".
                    message += "<b>Goal at index " + i + ": INDEX=";
                    message += currentGoal.Index.ToString() + ", UID=" + currentGoal.UniqueId.ToString() + "</b> ";

                    if (currentGoal.Aims != null)
                    {
                        for (int j = 0; j < currentGoal.Aims.Count; j++)
                        {
                            IAim aim = currentGoal.Aims[j];

                            message += "\"" + aim.SpriteName + "\"";
                            if (j < currentGoal.Aims.Count - 1) message += " + ";
                        }
                    }
                    if (i < count - 1) message += " / ";
                }
            }
        }

        return message;
    }
}
