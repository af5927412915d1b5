using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents a pool with values (grounds and solid items) and with the water tiles depending of this values (Water property)
/// </summary>
public class Pool
{
    public int Id;
    /// <summary>
    /// Same [x, y] grid size as the level. Cells stay null until a water tile is stored there.
    /// </summary>
    public TiledItem[,] Water;                              // All pool water tiles
    public List<Character> Characters;                      // All pool characters items
    public List<TiledItem> Items;                           // All pool items (crates, fragments, portals, checkpoints)
    public List<BaseItem> Decos;                            // All pool deco objects
    public Vector3 CameraPos;                               // Pool camera initial position
    public float CameraZoomLevel;                           // Pool camera initial zoom

    /// <summary>
    /// Initializes a new pool.
    /// </summary>
    /// <param name="levelWidth">Level width.</param>
    /// <param name="levelHeight">Level height.</param>
    private Pool(int levelWidth, int levelHeight)
    {
        Water = new TiledItem[levelWidth, levelHeight];
        Characters = new List<Character>();
        Items = new List<TiledItem>();
        Decos = new List<BaseItem>();
    }

    /// <summary>
    /// Initializes a new pool with the given id for Tiled.
    /// </summary>
    /// <param name="id">Pool index.</param>
    /// <param name="levelWidth">Level width.</param>
    /// <param name="levelHeight">Level height.</param>
    public Pool(int id, int levelWidth, int levelHeight) : this(levelWidth, levelHeight)
    {
        Id = id;
    }

    public override string ToString()
    {
        // Prints only the id, so logs show a pool as a bare number.
        return Id.ToString();
    }
}
