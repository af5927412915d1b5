/*
 * Loads a Tiled map that was saved as XML from the streaming assets and turns its layers into a
 * Level: a ground grid, portals, goals, level-wide decorations and, for each camera-defined pool,
 * its water, items, NPCs and the single hero. Init must run first to fill the static table that
 * maps a tileset "Prefab" property to an entity type and GameObject. The DoWaitLoadTmxMap
 * coroutine must finish and leave _tmxMap set before LoadCurrentLevel reads it and builds _level.
 * Each layer loader reads the tileset properties of a tile or object and switches on "Prefab" to
 * pick the collection that receives it; any prefab it does not expect throws. Tiled pixel
 * positions, with their origin at the top left, are converted to tile coordinates with Y flipped
 * so that row 0 is the bottom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TiledSharp;
using UnityEngine;

public class TmxController : MonoBehaviourSingleton<TmxController>
{
    /// <summary>
    /// Parsed map set by DoWaitLoadTmxMap and left null when the file can't be read;
    /// LoadCurrentLevel and every Build method dereference it, so it must be non-null before they
    /// run.
    /// </summary>
    private TmxMap _tmxMap;
    /// <summary>
    /// Level under construction; every Build and Load method writes into it, so LoadCurrentLevel
    /// creates it before it calls any of them.
    /// </summary>
    private Level _level;
    /// <summary>
    /// Static, so every instance shares it, and Init replaces it on each call. Lookups use the
    /// indexer, so a name that was never added raises KeyNotFoundException during loading.
    /// </summary>
    private static Dictionary<string, EntityParams> _prefabNameToEntityDictionary;

    public void Init()
    {
        // A fresh dictionary makes a repeated Init safe; Dictionary.Add would throw on a duplicate
        // key if the entries were added twice to the same instance.
        _prefabNameToEntityDictionary = new Dictionary<string, EntityParams>();

        //Decorations
        _prefabNameToEntityDictionary.Add("TiledDeco", new EntityParams(EntityTypeEnum.Decoration, ScriptableObjectsManager.PrefabLibrary.TiledDecoPrefab));
        // The "Tiled" entries are reached by prepending "Tiled" to a TMX Prefab value such as
        // "Deco", so tile and tiled-object decorations resolve to different GameObjects than free
        // ones.
        _prefabNameToEntityDictionary.Add("TiledDecoShadow", new EntityParams(EntityTypeEnum.Decoration, ScriptableObjectsManager.PrefabLibrary.TiledDecoShadowPrefab));
        _prefabNameToEntityDictionary.Add("TiledDecoWind", new EntityParams(EntityTypeEnum.Decoration, ScriptableObjectsManager.PrefabLibrary.TiledDecoWindPrefab));
        _prefabNameToEntityDictionary.Add("TiledDecoSoftWind", new EntityParams(EntityTypeEnum.Decoration, ScriptableObjectsManager.PrefabLibrary.TiledDecoSoftWindPrefab));
        _prefabNameToEntityDictionary.Add("TiledShadowOnWater", new EntityParams(EntityTypeEnum.Decoration, ScriptableObjectsManager.PrefabLibrary.TiledShadowOnWaterPrefab));

        // The "Free" entries are reached only from LoadObjectLayerIntoFreeItems, which prepends
        // "Free" to Prefab values such as "DecoWind".
        _prefabNameToEntityDictionary.Add("FreeDeco", new EntityParams(EntityTypeEnum.Decoration, ScriptableObjectsManager.PrefabLibrary.FreeDecoPrefab));
        _prefabNameToEntityDictionary.Add("FreeDecoShadow", new EntityParams(EntityTypeEnum.Decoration, ScriptableObjectsManager.PrefabLibrary.FreeDecoShadowPrefab));
        _prefabNameToEntityDictionary.Add("FreeDecoWind", new EntityParams(EntityTypeEnum.Decoration, ScriptableObjectsManager.PrefabLibrary.FreeDecoWindPrefab));
        _prefabNameToEntityDictionary.Add("FreeDecoSoftWind", new EntityParams(EntityTypeEnum.Decoration, ScriptableObjectsManager.PrefabLibrary.FreeDecoSoftWindPrefab));

        // Campfire and BBQ have no prefix and are looked up by their raw Prefab value from free
        // and tiled layers alike.
        _prefabNameToEntityDictionary.Add("Campfire", new EntityParams(EntityTypeEnum.Decoration, ScriptableObjectsManager.PrefabLibrary.CampfirePrefab));
        _prefabNameToEntityDictionary.Add("BBQ", new EntityParams(EntityTypeEnum.Decoration, ScriptableObjectsManager.PrefabLibrary.BBQPrefab));

        //Ground
        _prefabNameToEntityDictionary.Add("Ground", new EntityParams(EntityTypeEnum.Ground, ScriptableObjectsManager.PrefabLibrary.GroundPrefab));
        // Ground and Underground are accepted only on the 00_BG tile layer.
        _prefabNameToEntityDictionary.Add("Underground", new EntityParams(EntityTypeEnum.Ground, ScriptableObjectsManager.PrefabLibrary.UndergroundPrefab));

        //Water
        _prefabNameToEntityDictionary.Add("WaterPool1", new EntityParams(EntityTypeEnum.Water, ScriptableObjectsManager.PrefabLibrary.WaterPool1Prefab));
        // The water entries are the only prefabs BuildAndLoadWater accepts on a pool's water
        // layer.
        _prefabNameToEntityDictionary.Add("WaterPool2", new EntityParams(EntityTypeEnum.Water, ScriptableObjectsManager.PrefabLibrary.WaterPool2Prefab));
        _prefabNameToEntityDictionary.Add("WaterRiver", new EntityParams(EntityTypeEnum.Water, ScriptableObjectsManager.PrefabLibrary.WaterRiverPrefab));
        _prefabNameToEntityDictionary.Add("WaterSea", new EntityParams(EntityTypeEnum.Water, ScriptableObjectsManager.PrefabLibrary.WaterSeaPrefab));

        //Portals
        _prefabNameToEntityDictionary.Add("Ladder", new EntityParams(EntityTypeEnum.Portal, ScriptableObjectsManager.PrefabLibrary.LadderPrefab));
        // Ladder and Portal are the only prefabs accepted on the 00_Portal object layer.
        _prefabNameToEntityDictionary.Add("Portal", new EntityParams(EntityTypeEnum.Portal, ScriptableObjectsManager.PrefabLibrary.PortalPrefab));

        //Free items
        _prefabNameToEntityDictionary.Add("Corner", new EntityParams(EntityTypeEnum.Corner, ScriptableObjectsManager.PrefabLibrary.CornerPrefab));
        // Corner and Line get their own entity types and are accepted only on a pool's tile
        // layers.
        _prefabNameToEntityDictionary.Add("Line", new EntityParams(EntityTypeEnum.Line, ScriptableObjectsManager.PrefabLibrary.LinePrefab));

        //Characters
        _prefabNameToEntityDictionary.Add("Hero", new EntityParams(EntityTypeEnum.Hero, ScriptableObjectsManager.PrefabLibrary.HeroPrefab));
        // Any of the hero variants becomes _level.Hero, and the tile loader throws when a second
        // one appears anywhere in the level.
        _prefabNameToEntityDictionary.Add("Hero1x2OnPoolBoard", new EntityParams(EntityTypeEnum.Hero, ScriptableObjectsManager.PrefabLibrary.Hero1x2OnPoolBoardPrefab));
        _prefabNameToEntityDictionary.Add("Hero1x2OnKayak", new EntityParams(EntityTypeEnum.Hero, ScriptableObjectsManager.PrefabLibrary.Hero1x2OnKayakPrefab));
        _prefabNameToEntityDictionary.Add("Hero2x1OnPoolNoodle", new EntityParams(EntityTypeEnum.Hero, ScriptableObjectsManager.PrefabLibrary.Hero2x1OnPoolNoodlePrefab));

        // NPCs are registered as Swimmer entities and become Character instances in a pool's
        // Characters list.
        _prefabNameToEntityDictionary.Add("NPCBreastStroke", new EntityParams(EntityTypeEnum.Swimmer, ScriptableObjectsManager.PrefabLibrary.NPCBreastStrokePrefab));
        _prefabNameToEntityDictionary.Add("NPCBackStroke", new EntityParams(EntityTypeEnum.Swimmer, ScriptableObjectsManager.PrefabLibrary.NPCBackStrokePrefab));
        _prefabNameToEntityDictionary.Add("NPCPlunger", new EntityParams(EntityTypeEnum.Swimmer, ScriptableObjectsManager.PrefabLibrary.NPCPlungerPrefab));
        _prefabNameToEntityDictionary.Add("NPCBomberBoy", new EntityParams(EntityTypeEnum.Swimmer, ScriptableObjectsManager.PrefabLibrary.NPCBomberBoyPrefab));
        _prefabNameToEntityDictionary.Add("NPCStatic", new EntityParams(EntityTypeEnum.Swimmer, ScriptableObjectsManager.PrefabLibrary.NPCStaticPrefab));
        _prefabNameToEntityDictionary.Add("NPCLilo", new EntityParams(EntityTypeEnum.Swimmer, ScriptableObjectsManager.PrefabLibrary.NPCLiloPrefab));
        _prefabNameToEntityDictionary.Add("NPC1x2OnPoolBoard", new EntityParams(EntityTypeEnum.Swimmer, ScriptableObjectsManager.PrefabLibrary.NPC1x2OnPoolBoardPrefab));
        _prefabNameToEntityDictionary.Add("NPC1x2OnKayak", new EntityParams(EntityTypeEnum.Swimmer, ScriptableObjectsManager.PrefabLibrary.NPC1x2OnKayakPrefab));
        _prefabNameToEntityDictionary.Add("NPC2x1OnPoolNoodle", new EntityParams(EntityTypeEnum.Swimmer, ScriptableObjectsManager.PrefabLibrary.NPC2x1OnPoolNoodlePrefab));

        // Emitters share the Swimmer entity type and load through the same NPC cases as the NPC
        // prefabs.
        _prefabNameToEntityDictionary.Add("EmitterRicochetMan", new EntityParams(EntityTypeEnum.Swimmer, ScriptableObjectsManager.PrefabLibrary.EmitterRicochetManPrefab));
        _prefabNameToEntityDictionary.Add("EmitterBoomerangMan", new EntityParams(EntityTypeEnum.Swimmer, ScriptableObjectsManager.PrefabLibrary.EmitterBoomerangManPrefab));
        _prefabNameToEntityDictionary.Add("EmitterFisherMan", new EntityParams(EntityTypeEnum.Swimmer, ScriptableObjectsManager.PrefabLibrary.EmitterFisherManPrefab));
        _prefabNameToEntityDictionary.Add("EmitterCrab", new EntityParams(EntityTypeEnum.Swimmer, ScriptableObjectsManager.PrefabLibrary.EmitterCrabPrefab));
        _prefabNameToEntityDictionary.Add("EmitterSeaWave", new EntityParams(EntityTypeEnum.Swimmer, ScriptableObjectsManager.PrefabLibrary.EmitterSeaWavePrefab));
        _prefabNameToEntityDictionary.Add("EmitterFish", new EntityParams(EntityTypeEnum.Swimmer, ScriptableObjectsManager.PrefabLibrary.EmitterFishPrefab));
        _prefabNameToEntityDictionary.Add("EmitterDraught", new EntityParams(EntityTypeEnum.Swimmer, ScriptableObjectsManager.PrefabLibrary.EmitterDraughtPrefab));

        //PoolObjects
        _prefabNameToEntityDictionary.Add("FloatingObject", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.FloatingObjectPrefab));
        _prefabNameToEntityDictionary.Add("Molus2MovePerTurn", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.Molus2MovePerTurnPrefab));
        _prefabNameToEntityDictionary.Add("MolusHalfFreeze", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MolusHalfFreezePrefab));
        _prefabNameToEntityDictionary.Add("MolusFreezeOnce", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MolusFreezeOncePrefab));
        _prefabNameToEntityDictionary.Add("MolusFreeze", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MolusFreezePrefab));
        _prefabNameToEntityDictionary.Add("MolusPermaFreeze", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MolusPermaFreezePrefab));
        _prefabNameToEntityDictionary.Add("MolusTargetFreeze", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MolusTargetFreezePrefab));
        _prefabNameToEntityDictionary.Add("MolusTargetPermaFreeze", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MolusTargetPermaFreezePrefab));
        _prefabNameToEntityDictionary.Add("MolusTargetDipNet", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MolusTargetDipNetPrefab));
        _prefabNameToEntityDictionary.Add("MolusTargetWaterGun", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MolusTargetWaterGunPrefab));
        _prefabNameToEntityDictionary.Add("MolusSize1x2PoolBoard", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MolusSize1x2PoolBoardPrefab));
        _prefabNameToEntityDictionary.Add("MolusSize1x2Kayak", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MolusSize1x2KayakPrefab));
        _prefabNameToEntityDictionary.Add("MolusSize2x1PoolNoodle", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MolusSize2x1PoolNoodlePrefab));
        _prefabNameToEntityDictionary.Add("MovingMolusFish", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MovingMolusFishPrefab));
        _prefabNameToEntityDictionary.Add("MovingMolusDraught", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MovingMolusDraughtPrefab));
        _prefabNameToEntityDictionary.Add("MovingMolusCrab", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MovingMolusCrabPrefab));
        _prefabNameToEntityDictionary.Add("MovingMolusJelly", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MovingMolusJellyPrefab));
        _prefabNameToEntityDictionary.Add("MovingMolusSeaWave", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MovingMolusSeaWavePrefab));
        _prefabNameToEntityDictionary.Add("MovingMolusRicochetStone", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MovingMolusRicochetStonePrefab));
        _prefabNameToEntityDictionary.Add("MovingMolusBoomerang", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MovingMolusBoomerangPrefab));
        _prefabNameToEntityDictionary.Add("MovingMolusHook", new EntityParams(EntityTypeEnum.Object, ScriptableObjectsManager.PrefabLibrary.MovingMolusHookPrefab));
    }

    /// <summary>
    /// Coroutine, so the caller must yield on it before LoadCurrentLevel. Chapter 1, level 12 gives
    /// "001_012.tmx.xml" in the Levels streaming-assets folder.
    /// </summary>
    public IEnumerator DoWaitLoadTmxMap(int chapterNb, int levelNb)
    {
        // Cleared first so no level or map from an earlier load survives a failed read.
        _level = null;
        _tmxMap = null;
        // Stays null when the download fails, which leaves _tmxMap null as well.
        XDocument xDoc = null;
        // load xml file (TMX + XML extension)

        string xmlFilename = chapterNb.ToString("000") + "_" + levelNb.ToString("000") + ".tmx.xml";
        // The path is fetched with WWW rather than a file API because on some platforms the
        // streaming assets can only be read through a web request.
        string filepath = GameDataHelper.GetStreamingAssetFilepath("Levels", xmlFilename);
        string xml = null;
        // WWW is Unity's legacy request class; yielding it suspends the coroutine until the
        // download finishes or fails.
        WWW www = new WWW(filepath);
        yield return www;

        // A failure is only logged; the coroutine still ends normally, so callers can't tell from
        // its completion alone whether a map was loaded.
        if (!string.IsNullOrEmpty(www.error))
        {
            DebugHelper.LogError("Can't read " + filepath + " : " + www.error);
        }
        else
        {
            xml = www.text;
        }
        // Disposed once the text has been copied out, on both the error and success paths.
        www.Dispose();

        // XDocument.Parse throws on malformed XML, and that exception surfaces through the
        // coroutine rather than being logged.
        if (xml != null)
        {
            xDoc = XDocument.Parse(xml);
        }

        if (xDoc != null)
        {
            // TiledSharp builds layers, object groups, tilesets and map properties from the
            // already-parsed document.
            _tmxMap = new TmxMap(xDoc, "");
        }
    }

    //Chargement du fichier TMX pour récupérer les éléments
    public Level LoadCurrentLevel()
    {
        //default value taken on the settings
        int nbInventorySlots = ScriptableObjectsManager.Settings.NbInventorySlotsInLevelByDefault;
        // A map property overrides the default from Settings unless it is -1. With a default of 3,
        // a value of "-1" keeps 3 and "5" gives 5. A value that is not a number makes
        // Convert.ToInt32 throw a FormatException.
        if (_tmxMap.Properties.ContainsKey("NbInventorySlots"))
        {
            int nbInventorySlotsFromLevel = Convert.ToInt32(_tmxMap.Properties["NbInventorySlots"]);
            if (nbInventorySlotsFromLevel != -1)
            {
                nbInventorySlots = nbInventorySlotsFromLevel;
            }
        }


        // Zero is allowed and so is the maximum itself; only a negative count or one above
        // MaxNbInventorySlots aborts the load.
        if (nbInventorySlots < 0 || nbInventorySlots > ScriptableObjectsManager.Settings.MaxNbInventorySlots)
        {
            throw new Exception("INVALID LEVEL DESIGN : NbInventorySlots negative or > Settings.MaxNbInventorySlots. File(" + UserDataManager.CurrentChapter.ToString("000") + "_" + UserDataManager.CurrentLevel.ToString("000") + ".tmx");

        }

        //Take the version number of the TMX
        int tmxVersion = -1;
        // A missing Version only warns, and the level records -1.
        if (_tmxMap.Properties.ContainsKey("Version"))
        {
            tmxVersion = Convert.ToInt32(_tmxMap.Properties["Version"]);
        }
        else
        {
            DebugHelper.LogWarning("INCOHERENT LEVEL DESIGN : Version Number is MISSING. File(" + UserDataManager.CurrentChapter.ToString("000") + "_" + UserDataManager.CurrentLevel.ToString("000") + ".tmx");
        }

        //Level
        _level = new Level(UserDataManager.CurrentChapter, UserDataManager.CurrentLevel, _tmxMap.Width, _tmxMap.Height, nbInventorySlots);
        // The steps that follow run in a fixed order: goals, the 00_BG ground, portals, the
        // "00F_"/"00T_" level-wide items, reversal of the level decorations, then pools. The hero
        // check has to come last because only pool tile layers can set Hero.
        _level.TMXVersionNumber = tmxVersion;

        //Goals
        BuildAimedGoals();


        //Load Ground layer
        BuildAndLoadGround();

        //Load Portals layer
        BuildAndLoadPortals();

        //Load FreeItems Layer
        BuildAndLoadItems(null);

        //reverse list of decoration for drawing in the correct sorting order
        _level.Decos.Reverse();

        //Build Pools
        BuildAndLoadPools();

        //Validity check:  Hero must occupy only tiles of 1st pool
        if (_level.Hero != null)
        {
            // Every tile the hero occupies must hold water in the pool with Id 1, which
            // BuildAndLoadWater filled from layer "01_Water".
            foreach (TileCoordinates tile in _level.Hero.GetOccupiedTiles())
            {
                // GetPool(1) looks the pool up by Id, not by position in Pools, so the first pool
                // is whichever area object used local tile index 1.
                if (_level.GetPool(1).Water[tile.x, tile.y] == null)
                {
                    //ERROR
                    throw new Exception("INVALID LEVEL DESIGN : Some Tiles of the Hero are not located in the First Pool. (file : " + UserDataManager.CurrentChapter.ToString("000") + "_" + UserDataManager.CurrentLevel.ToString("000") + ".tmx, coords : " + tile + ")");
                }
            }
        }
        else
        {
            // A level with no hero tile on any pool layer is rejected outright.
            throw new Exception("INVALID LEVEL DESIGN : No Hero Found. (file : " + UserDataManager.CurrentChapter.ToString("000") + "_" + UserDataManager.CurrentLevel.ToString("000") + ".tmx)");
        }

        return _level;
    }

    //Build Pools
    private void BuildAndLoadPools()
    {
        // Each object in 00_Area is a tile-object rectangle that frames a camera view. Its local
        // tile index in Area_TS decides its role: index 0 sets the level's start camera, and any
        // other index N creates the pool with Id N.
        TmxObjectGroup area = _tmxMap.ObjectGroups["00_Area"];
        if (area != null)
        {
            // Pools are added in the order the objects appear in the layer, not sorted by Id.
            foreach (TmxObject cam in area.Objects)
            {
                // A gid belongs to the last tileset whose FirstGid is not above it, which needs
                // Tilesets in ascending FirstGid order. With FirstGids 1 and 65, gid 70 resolves
                // to the second, at local index 5.
                TmxTileset tileset = _tmxMap.Tilesets.Last(e => e.FirstGid <= cam.Tile.Gid);
                if (tileset.Name != "Area_TS")
                {
                    throw new Exception("INVALID LEVEL DESIGN : Invalid object found in Layer 00_Area, objects must belong to Tileset named Area_TS. (file : " + UserDataManager.CurrentChapter.ToString("000") + "_" + UserDataManager.CurrentLevel.ToString("000") + ".tmx)");
                }

                int camTileInTileset = cam.Tile.Gid - tileset.FirstGid;

                //boost the zoom a little bit if our screen is small with regard to IG tile size, to avoid tiny play areas
                float zoomBoost = Mathf.Max(Screen.height/(float)Screen.width, 0.5625f) / 2;

                if (camTileInTileset == 0)
                {
                    // Tile objects are anchored at their bottom-left corner in Tiled, so X plus
                    // half the width and Y minus half the height give the rectangle's centre.
                    _level.CameraInitialPos = ConvertTMXPositionToIGPosition(cam.X + cam.Width / 2, cam.Y - cam.Height / 2);
                    // The zoom is the rectangle width in map tiles, times the in-game tile width
                    // and the boost. A 640-pixel-wide area on 64-pixel tiles with TileSize.x of 1
                    // and a boost of 0.28125 gives 2.8125.
                    _level.CameraInitialZoomLevel = Convert.ToSingle(cam.Width) * ScriptableObjectsManager.Settings.TileSize.x / _tmxMap.TileWidth * zoomBoost;
                }
                else
                {
                    // A 4:3 target ratio, matching the 1280x960 in the warning text.
                    const double originalRatio = 1.3333f;
                    double poolRatio = cam.Width / cam.Height;
                    const double epsilon = 0.005f;

                    // An off-ratio pool camera only warns. A 1280x960 area gives 1.33333, within
                    // 0.005 of the target, so it stays silent, while 1280x720 gives 1.777 and
                    // warns.
                    if (originalRatio != poolRatio && !(Math.Abs(originalRatio - poolRatio) < epsilon))
                        DebugHelper.LogWarning("INCOHERENT LEVEL DESIGN : camera N°" + camTileInTileset + " does not respect 1280x960 ratio : " + cam.Width / cam.Height + " instead of " + (1280f / 960f) + ". (file : " + UserDataManager.CurrentChapter.ToString("000") + "_" + UserDataManager.CurrentLevel.ToString("000") + ".tmx)");

                    // The pool's Id is the area object's local tile index, and its water grid is
                    // sized to the whole map.
                    Pool pool = new Pool(camTileInTileset, _tmxMap.Width, _tmxMap.Height);
                    // The centre and zoom are computed the same way as for index 0, but stored on
                    // the pool.
                    pool.CameraPos = ConvertTMXPositionToIGPosition(cam.X + cam.Width / 2, cam.Y - cam.Height / 2);
                    pool.CameraZoomLevel = Convert.ToSingle(cam.Width) * ScriptableObjectsManager.Settings.TileSize.x / _tmxMap.TileWidth * zoomBoost;
                    _level.Pools.Add(pool);

                    // Water is loaded before items so that the pool's Water grid is filled before
                    // its hero and NPCs are placed.
                    BuildAndLoadWater(pool);
                    // Loads the "NNF_" and "NNT_" layers for this pool's Id; the pool's
                    // decorations are reversed right after, as the level's were.
                    BuildAndLoadItems(pool);

                    //reverse list of decorations for drawing in the correct sorting order
                    pool.Decos.Reverse();
                }
            }
        }
        else
        {
            // Without 00_Area no pool exists, so the level could never pass the hero check.
            throw new Exception("INVALID LEVEL DESIGN : Map does not contain ObjectLayer 00_Area. (file : " + UserDataManager.CurrentChapter.ToString("000") + "_" + UserDataManager.CurrentLevel.ToString("000") + ".tmx)");
        }
    }

    //Build Items on Ground Layer
    private void BuildAndLoadGround()
    {
        // The ground layer is required; any non-empty cell must carry the Ground or Underground
        // prefab.
        TmxLayer layer = _tmxMap.Layers["00_BG"];
        if (layer != null)
        {
            //parse layer
            foreach (TmxLayerTile layerTile in layer.Tiles)
            {
                //Create TiledItem if it is a valid tile (Gid != 0), else just continue to next tile
                if (layerTile.Gid != 0)
                {
                    TiledItem tiledItem = null;
                    PropertyDict tileProperties = BuildTiledItemFromTmxTile(layerTile, out tiledItem);
                    // Layer order times 10 leaves gaps of 10 between layers for sorting values in
                    // between.
                    tiledItem.SortingOrder = layer.LayerOrder * 10;

                    // Each tile must have a "Prefab" property in its tileset; a missing key throws
                    // from the dictionary indexer.
                    string prefab = tileProperties["Prefab"];
                    switch (prefab)
                    {
                        //Specific instantiation
                        case "Ground":
                        case "Underground":
                            tiledItem.Entity = new Entity(_prefabNameToEntityDictionary[tileProperties["Prefab"]].GameObject, _prefabNameToEntityDictionary[tileProperties["Prefab"]].EntityType);
                            // The tile's "Type" property must match a GroundTypeEnum member name
                            // exactly, or Enum.Parse throws.
                            Ground ground = new Ground((GroundTypeEnum)Enum.Parse(typeof(GroundTypeEnum), tileProperties["Type"]), tiledItem);
                            // The grid is indexed by converted in-game coordinates, with Y already
                            // flipped.
                            _level.Grounds[tiledItem.Coordinates.x, tiledItem.Coordinates.y] = ground;
                            break;
                        default:
                            throw new Exception($"Tile Layer 00_BG cannot contain Prefab of Type {tileProperties["Prefab"]}");
                    }
                }
            }
        }
        else
        {
            throw new Exception("INVALID LEVEL DESIGN : Map does not contain TileLayer 00_BG. (file : " + UserDataManager.CurrentChapter.ToString("000") + "_" + UserDataManager.CurrentLevel.ToString("000") + ".tmx)");
        }
    }

    //Build Portals on Portal Layer
    private void BuildAndLoadPortals()
    {
        // Portals come from tile objects, so rotation and flips feed into their coordinates and
        // direction.
        TmxObjectGroup layer = _tmxMap.ObjectGroups["00_Portal"];
        if (layer != null)
        {
            //parse layer
            foreach (TmxObject obj in layer.Objects)
            {
                //build corresponding TiledItem
                TiledItem tiledItem = null;
                // Returns the tileset properties of the object's tile, while Id, IdPool and IdDest
                // below are read from the object's own instance properties.
                PropertyDict tileProperties = BuildTiledItemFromTmxObject(obj, out tiledItem);
                tiledItem.SortingOrder = layer.LayerOrder * 10;

                string prefab = tileProperties["Prefab"];
                switch (prefab)
                {
                    //Specific instantiation
                    case "Ladder":
                    case "Portal":
                        tiledItem.Entity = new Entity(_prefabNameToEntityDictionary[tileProperties["Prefab"]].GameObject, _prefabNameToEntityDictionary[tileProperties["Prefab"]].EntityType);

                        // Id, IdPool and IdDest are each required on every ladder or portal; the
                        // first one missing aborts the load with the object's coordinates.
                        if (!obj.Properties.ContainsKey("Id"))
                        {
                            throw new Exception("INVALID LEVEL DESIGN : " + tileProperties["Prefab"] + " does not have custom property Id. Coords : " + tiledItem.Coordinates);
                        }
                        int id = Convert.ToInt32(obj.Properties["Id"]);

                        //predecessor
                        if (!obj.Properties.ContainsKey("IdPool"))
                        {
                            throw new Exception("INVALID LEVEL DESIGN : " + tileProperties["Prefab"] + " does not have custom property IdPool. Coords : " + tiledItem.Coordinates);
                        }
                        int idPool = Convert.ToInt32(obj.Properties["IdPool"]);

                        //destination
                        if (!obj.Properties.ContainsKey("IdDest"))
                        {
                            throw new Exception("INVALID LEVEL DESIGN : " + tileProperties["Prefab"] + " does not have custom property IdDest. Coords : " + tiledItem.Coordinates);
                        }
                        int idDest = Convert.ToInt32(obj.Properties["IdDest"]);

                        // Each portal is built from its own Id, its pool (IdPool) and a
                        // destination (IdDest); the loader does not check that the destination
                        // exists.
                        Portal portal = new Portal(id, idPool, idDest, tiledItem);
                        _level.Portals.Add(portal);
                        break;
                    default:
                        throw new Exception($"Tile Layer 00_Portal cannot contain Prefab of Type {tileProperties["Prefab"]}");
                }
            }
        }
        else
        {
            throw new Exception("INVALID LEVEL DESIGN : Map does not contain ObjectLayer 00_Portal. (file : " + UserDataManager.CurrentChapter.ToString("000") + "_" + UserDataManager.CurrentLevel.ToString("000") + ".tmx)");
        }
    }

    //Build Water on Water Layer
    private void BuildAndLoadWater(Pool pool)
    {
        // Formats the pool Id as two digits, so pool 2 reads layer "02_Water" and pool 12 reads
        // "12_Water".
        string layerName = $"{(pool != null ? pool.Id : 0):00}_Water";
        // Checked up front so a missing layer fails with its name instead of a lookup error from
        // the indexer.
        if (!_tmxMap.Layers.Contains(layerName))
            throw new Exception($"Water layer {layerName} does not exist");

        TmxLayer layer = _tmxMap.Layers[layerName];
        if (layer != null)
        {
            //parse layer
            foreach (TmxLayerTile layerTile in layer.Tiles)
            {
                //Create TiledItem if it is a valid tile (Gid != 0), else just continue to next tile
                if (layerTile.Gid != 0)
                {
                    TiledItem tiledItem = null;
                    PropertyDict tileProperties = BuildTiledItemFromTmxTile(layerTile, out tiledItem);
                    tiledItem.SortingOrder = layer.LayerOrder * 10;

                    // Checked before the switch so an unregistered prefab gets its own message; a
                    // registered but non-water prefab still falls to the default case.
                    if (!_prefabNameToEntityDictionary.ContainsKey(tileProperties["Prefab"]))
                        throw new Exception($"Key {tileProperties["Prefab"]} does not exist in _prefabNameToEntityDictionary");

                    string prefab = tileProperties["Prefab"];
                    switch (prefab)
                    {
                        case "WaterPool1":
                        case "WaterPool2":
                        case "WaterRiver":
                        case "WaterSea":
                            tiledItem.Entity = new Entity(_prefabNameToEntityDictionary[tileProperties["Prefab"]].GameObject, _prefabNameToEntityDictionary[tileProperties["Prefab"]].EntityType);
                            // These water cells are what LoadCurrentLevel later tests the hero's
                            // tiles against.
                            pool.Water[tiledItem.Coordinates.x, tiledItem.Coordinates.y] = tiledItem;
                            break;
                        default:
                            throw new Exception($"Tile Layer {layerName} cannot contain Prefab of Type {tileProperties["Prefab"]}");
                    }
                }
            }
        }
        else
        {
            throw new Exception("INVALID LEVEL DESIGN : Map does not contain water TileLayer for pool Id " + pool.Id + ". (file : " + UserDataManager.CurrentChapter.ToString("000") + "_" + UserDataManager.CurrentLevel.ToString("000") + ".tmx)");
        }
    }

    //Build Goals
    private void BuildAimedGoals()
    {
        // Goals are optional; without the layer the level loads with an empty Goals list and a
        // warning.
        if (_tmxMap.ObjectGroups.Contains("00_Goals"))
        {
            TmxObjectGroup goalsLayer = _tmxMap.ObjectGroups["00_Goals"];

            // Each SwimOut object defines one goal, keyed by its tile column. A second SwimOut in
            // the same column makes Add throw.
            Dictionary<int, AimedGoal> goalAtCoord = new Dictionary<int, AimedGoal>();
            // The aims for each goal column; the in-game row minus one becomes the aim's ordering
            // index.
            Dictionary<int, List<IAim>> poolObjectAtCoord = new Dictionary<int, List<IAim>>();

            foreach (TmxObject obj in goalsLayer.Objects)
            {
                TiledItem tiledItem = null;
                PropertyDict tileProperties = BuildTiledItemFromTmxObject(obj, out tiledItem);

                // The "AimType" tileset property holds the enum's integer value, not its name.
                AimTypeEnum aimType = (AimTypeEnum)Convert.ToInt32(tileProperties["AimType"]);

                switch (aimType)
                {
                    case AimTypeEnum.SwimOut:
                        // The object's own "UId" property is required; a missing one throws from
                        // the indexer.
                        goalAtCoord.Add(tiledItem.Coordinates.x, new AimedGoal(tiledItem.Coordinates.x, Convert.ToInt32(obj.Properties["UId"])));
                        break;
                    case AimTypeEnum.PoolObjectRegulation:
                        // Nb is optional for regulation aims and defaults to 1, unlike
                        // LessThanXMoves, which requires it.
                        int nb = 1; //default value
                        if (obj.Properties.ContainsKey("Nb"))
                        {
                            nb = Convert.ToInt32(obj.Properties["Nb"]);
                        }

                        if (poolObjectAtCoord.ContainsKey(tiledItem.Coordinates.x))
                        {
                            // The aim stores the entity's GameObject name, looked up from the
                            // Prefab property, together with the "Reg" and "Img" tileset
                            // properties.
                            poolObjectAtCoord[tiledItem.Coordinates.x].Add(
                            new ObjectRegulationAim(tiledItem.Coordinates.y - 1,
                                tiledItem.SpriteName,
                                (AimRegulationTypeEnum)Convert.ToInt32(tileProperties["Reg"]),
                                nb,
                                _prefabNameToEntityDictionary[tileProperties["Prefab"]].GameObject.name,
                                tileProperties["Img"]));
                        }
                        else
                        {
                            poolObjectAtCoord.Add(tiledItem.Coordinates.x,
                                new List<IAim>
                                {
                                    new ObjectRegulationAim(tiledItem.Coordinates.y - 1,
                                        tiledItem.SpriteName,
                                        (AimRegulationTypeEnum) Convert.ToInt32(tileProperties["Reg"]),
                                        nb,
                                        _prefabNameToEntityDictionary[tileProperties["Prefab"]].GameObject.name,
                                        tileProperties["Img"])
                                });
                        }
                        break;
                    // LessThanXMoves reads "Nb" with no default, so the object must carry it.
                    case AimTypeEnum.LessThanXMoves:
                        if (poolObjectAtCoord.ContainsKey(tiledItem.Coordinates.x))
                        {
                            poolObjectAtCoord[tiledItem.Coordinates.x].Add(new MoveInputAim(tiledItem.Coordinates.y - 1,
                                tiledItem.SpriteName,
                                (AimRegulationTypeEnum)Convert.ToInt32(tileProperties["Reg"]),
                                Convert.ToInt32(obj.Properties["Nb"])));
                        }
                        else
                        {
                            poolObjectAtCoord.Add(tiledItem.Coordinates.x,
                                new List<IAim>{
                                            new MoveInputAim(tiledItem.Coordinates.y - 1,
                                                tiledItem.SpriteName,
                                                (AimRegulationTypeEnum)Convert.ToInt32(tileProperties["Reg"]),
                                                Convert.ToInt32(obj.Properties["Nb"]))
                                    });
                        }
                        break;
                }
            }

            // Goals are looked up by the loop index, so SwimOut columns must be exactly 0 to
            // Count-1; a gap makes goalAtCoord[i] throw.
            for (int i = 0; i < goalAtCoord.Count; i++)
            {
                AimedGoal goal = goalAtCoord[i];

                if (i <= 0)
                {
                    // Column 0 always gets a single SwimOutAim, and any aims placed in that column
                    // are ignored.
                    goal.Aims.Add(new SwimOutAim());
                }
                else
                {
                    int aimIndex = 0;
                    // Aims are added in index order 0, 1, 2 and so on. A goal with aims in rows 1
                    // and 2 (indices 0 and 1) gets them in that order. A missing or duplicate
                    // index makes Single throw, and a goal column above 0 with no aims makes the
                    // dictionary lookup throw.
                    while (aimIndex < poolObjectAtCoord[i].Count)
                    {
                        IAim aim = poolObjectAtCoord[i].Single(e => e.Index == aimIndex);
                        goal.Aims.Add(aim);
                        aimIndex++;
                    }
                }
                _level.Goals.Add(goal);
            }
        }
        else
        {
            // Uses _level.Chapter, so _level must already exist when this runs.
            DebugHelper.LogWarning("INVALID LEVEL DESIGN : TMX File does not contains layer 00_Goals. File(" + _level.Chapter.ToString("000") + "_" + _level.Number.ToString("000") + ".tmx");
        }
    }

    private void BuildAndLoadItems(Pool pool)
    {
        //Build Free Items from VISIBLE object layers having a name starting with XXF_ where XX is the pool Id
        string freeItemsLayerName = $"{(pool != null ? pool.Id : 0):00}F_";
        // The "F_" prefix is reserved for object layers; a tile layer carrying it aborts the load.
        // The level-wide prefix is "00F_" and pool 1's is "01F_".
        if (_tmxMap.Layers.Count(e => e.Name.StartsWith(freeItemsLayerName)) > 0)
        {
            throw new Exception("INVALID LEVEL DESIGN : A layer of type TILE having a name starting with " + freeItemsLayerName + " is meaningless, it would load TiledItem into FreeItem. File(" + UserDataManager.CurrentChapter.ToString("000") + "_" + UserDataManager.CurrentLevel.ToString("000") + ".tmx");
        }
        // Layers are processed in name order and hidden layers are skipped, so renaming a layer
        // changes the order in which decorations are added.
        foreach (TmxObjectGroup itemLayer in _tmxMap.ObjectGroups.OrderBy(e => e.Name).Where(e => e.Name.StartsWith(freeItemsLayerName)))
        {
            if (itemLayer.Visible)
                LoadObjectLayerIntoFreeItems(itemLayer, pool);
        }

        //Build Tiled Items from VISIBLE tile layers having a name starting with XXT_ where XX is the pool Id
        string tiledItemsLayerName = $"{(pool != null ? pool.Id : 0):00}T_";
        // Tile layers with the "T_" prefix load before object groups with the same prefix, each
        // set in name order.
        foreach (TmxLayer tileLayer in _tmxMap.Layers.OrderBy(e => e.Name).Where(e => e.Name.StartsWith(tiledItemsLayerName)))
        {
            if (tileLayer.Visible)
                LoadTileLayerIntoTiledItems(tileLayer, pool);
        }
        foreach (TmxObjectGroup itemLayer in _tmxMap.ObjectGroups.OrderBy(e => e.Name).Where(e => e.Name.StartsWith(tiledItemsLayerName)))
        {
            if (itemLayer.Visible)
                LoadObjectLayerIntoTiledItems(itemLayer, pool);
        }
    }

    private void LoadObjectLayerIntoFreeItems(TmxObjectGroup objectLayer, Pool pool)
    {
        //create free items
        foreach (TmxObject obj in objectLayer.Objects)
        {
            //build corresponding freeitem
            FreeItem freeItem = null;
            // Also computes the item's centre position, scale and rotation from the object's
            // rectangle.
            PropertyDict tileProperties = BuildFreeItemFromTmxObject(obj, out freeItem);
            // Sorting order comes from the layer, not from the object's position inside it.
            freeItem.SortingOrder = objectLayer.LayerOrder * 10;

            string prefab = tileProperties["Prefab"];
            switch (prefab)
            {
                //Specific instantiation
                case "Deco":
                case "DecoShadow":
                case "DecoWind":
                case "DecoSoftWind":
                    //Decoration doesn't have unique prefab name in unity, they are divided into the free and the tiled ones
                    string unityPrefabName = "Free" + tileProperties["Prefab"];
                    freeItem.Entity = new Entity(_prefabNameToEntityDictionary[unityPrefabName].GameObject, _prefabNameToEntityDictionary[unityPrefabName].EntityType);

                    // A null pool means a "00F_" layer, so the item joins the level-wide
                    // decorations.
                    if (pool == null)
                        _level.Decos.Add(freeItem);
                    else
                        pool.Decos.Add(freeItem);
                    break;
                case "Campfire":
                case "BBQ":
                    freeItem.Entity = new Entity(_prefabNameToEntityDictionary[tileProperties["Prefab"]].GameObject, _prefabNameToEntityDictionary[tileProperties["Prefab"]].EntityType);

                    if (pool == null)
                        _level.Decos.Add(freeItem);
                    else
                        pool.Decos.Add(freeItem);
                    break;
                default:
                    // Free items may only be decorations, campfires or BBQs.
                    throw new Exception($"Object Layer {objectLayer.Name} used to create Free Items cannot contains Prefab of Type {tileProperties["Prefab"]}");
            }
        }
    }

    private void LoadTileLayerIntoTiledItems(TmxLayer tileLayer, Pool pool)
    {
        //parse layer
        foreach (TmxLayerTile layerTile in tileLayer.Tiles)
        {
            //Create TiledItem if it is a valid tile (Gid != 0), else just continue to next tile
            if (layerTile.Gid != 0)
            {
                TiledItem tiledItem = null;
                PropertyDict tileProperties = BuildTiledItemFromTmxTile(layerTile, out tiledItem);
                // Every tile in the layer gets the same sorting order.
                tiledItem.SortingOrder = tileLayer.LayerOrder * 10;

                string prefab = tileProperties["Prefab"];
                switch (prefab)
                {
                    //Specific instantiations
                    case "Deco":
                    case "DecoShadow":
                    case "DecoWind":
                    case "DecoSoftWind":
                    case "ShadowOnWater":
                        //Decoration doesn't have unique prefab name in unity, they are divided into the free and the tiled ones
                        string unityPrefabName = "Tiled" + tileProperties["Prefab"];
                        tiledItem.Entity = new Entity(_prefabNameToEntityDictionary[unityPrefabName].GameObject, _prefabNameToEntityDictionary[unityPrefabName].EntityType);

                        if (pool == null)
                            _level.Decos.Add(tiledItem);
                        else
                            pool.Decos.Add(tiledItem);
                        break;
                    case "Campfire":
                    case "BBQ":
                        tiledItem.Entity = new Entity(_prefabNameToEntityDictionary[tileProperties["Prefab"]].GameObject, _prefabNameToEntityDictionary[tileProperties["Prefab"]].EntityType);

                        if (pool == null)
                            _level.Decos.Add(tiledItem);
                        else
                            pool.Decos.Add(tiledItem);
                        break;
                    case "Corner":
                    case "Line":
                        // Corners and lines belong to a pool; on a level-wide "00T_" layer they
                        // abort the load.
                        if (pool != null)
                        {
                            tiledItem.Entity = new Entity(_prefabNameToEntityDictionary[tileProperties["Prefab"]].GameObject, _prefabNameToEntityDictionary[tileProperties["Prefab"]].EntityType);
                            pool.Items.Add(tiledItem);
                        }
                        else
                        {
                            throw new Exception("INVALID LEVEL DESIGN : layer " + tileLayer.Name + " can't contain element of type Corner or Line. Incriminated: " + tileProperties["Prefab"]);
                        }
                        break;

                    case "FloatingObject":
                    case "Molus2MovePerTurn":
                    case "MolusHalfFreeze":
                    case "MolusFreezeOnce":
                    case "MolusFreeze":
                    case "MolusPermaFreeze":
                    case "MolusSize1x2PoolBoard":
                    case "MolusSize1x2Kayak":
                    case "MolusSize2x1PoolNoodle":
                    case "MolusTargetFreeze":
                    case "MolusTargetDipNet":
                    case "MolusTargetWaterGun":
                    case "MolusTargetPermaFreeze":
                    case "MovingMolusFish":
                    case "MovingMolusCrab":
                    case "MovingMolusJelly":
                    case "MovingMolusSeaWave":
                    case "MovingMolusDraught":
                        if (pool != null)
                        {
                            tiledItem.Entity = new Entity(_prefabNameToEntityDictionary[tileProperties["Prefab"]].GameObject, _prefabNameToEntityDictionary[tileProperties["Prefab"]].EntityType);

                            // The tiled item is wrapped in a PoolObject before it joins the pool's
                            // Items list.
                            PoolObject poolObject = new PoolObject(tiledItem);
                            pool.Items.Add(poolObject);
                        }
                        else
                        {
                            throw new Exception("INVALID LEVEL DESIGN : layer " + tileLayer.Name + " can't contain element of type Pool Object. Incriminated: " + tileProperties["Prefab"]);
                        }
                        break;

                    case "Hero":
                    case "Hero1x2OnPoolBoard":
                    case "Hero1x2OnKayak":
                    case "Hero2x1OnPoolNoodle":
                        if (pool != null)
                        {
                            tiledItem.Entity = new Entity(_prefabNameToEntityDictionary[tileProperties["Prefab"]].GameObject, _prefabNameToEntityDictionary[tileProperties["Prefab"]].EntityType);
                            // Only one hero is allowed across all pools; the first one found keeps
                            // its place and a second one aborts the load.
                            if (_level.Hero == null)
                            {
                                _level.Hero = new Character(tiledItem);
                            }
                            else
                            {
                                throw new Exception("INVALID LEVEL DESIGN : layer " + tileLayer.Name + " contains a Hero but the level already contains a Hero. Incriminated: " + tileProperties["Prefab"]);
                            }
                        }
                        else
                        {
                            throw new Exception("INVALID LEVEL DESIGN : layer " + tileLayer.Name + " can't contain element of type Hero. Incriminated: " + tileProperties["Prefab"]);
                        }
                        break;
                    case "NPCStatic":
                    case "NPCBreastStroke":
                    case "NPCBackStroke":
                    case "NPCPlunger":
                    case "NPCBomberBoy":
                    case "EmitterRicochetMan":
                    case "EmitterBoomerangMan":
                    case "EmitterFisherMan":
                    case "EmitterCrab":
                    case "EmitterSeaWave":
                    case "EmitterFish":
                    case "EmitterDraught":
                    case "NPCLilo":
                    case "NPC1x2OnPoolBoard":
                    case "NPC1x2OnKayak":
                    case "NPC2x1OnPoolNoodle":
                        if (pool != null)
                        {
                            tiledItem.Entity = new Entity(_prefabNameToEntityDictionary[tileProperties["Prefab"]].GameObject, _prefabNameToEntityDictionary[tileProperties["Prefab"]].EntityType);
                            Character npc = new Character(tiledItem);
                            // On tile layers SkipXTurns comes from the tileset, so every placed
                            // tile of that type shares the value.
                            if (tileProperties.ContainsKey("SkipXTurns"))
                                npc.SkipXTurns = Convert.ToInt32(tileProperties["SkipXTurns"]);

                            pool.Characters.Add(npc);
                        }
                        else
                        {
                            throw new Exception("INVALID LEVEL DESIGN : layer " + tileLayer.Name + " can't contain element of type NPC. Incriminated: " + tileProperties["Prefab"]);
                        }
                        break;
                    default:
                        throw new Exception($"Tile Layer {tileLayer.Name} used to create Tiled Items cannot contains Prefab of Type {tileProperties["Prefab"]}");
                }
            }
        }
    }

    private void LoadObjectLayerIntoTiledItems(TmxObjectGroup objectLayer, Pool pool)
    {
        //create tiledItems
        foreach (TmxObject obj in objectLayer.Objects)
        {
            //build corresponding tiledItem
            TiledItem tiledItem = null;
            PropertyDict tileProperties = BuildTiledItemFromTmxObject(obj, out tiledItem);
            // Objects on these layers snap to tile coordinates instead of keeping their free
            // positions.
            tiledItem.SortingOrder = objectLayer.LayerOrder * 10;

            string prefab = tileProperties["Prefab"];
            // Object-based tiled decorations accept Deco, DecoShadow and DecoWind only;
            // DecoSoftWind and ShadowOnWater fall to the default case and throw.
            switch (prefab)
            {
                //Specific instantiation
                case "Deco":
                case "DecoShadow":
                case "DecoWind":
                    //Decoration doesn't have unique prefab name in unity, they are divided into the free and the tiled ones
                    string unityPrefabName = "Tiled" + tileProperties["Prefab"];
                    tiledItem.Entity = new Entity(_prefabNameToEntityDictionary[unityPrefabName].GameObject, _prefabNameToEntityDictionary[unityPrefabName].EntityType);

                    if (pool == null)
                        _level.Decos.Add(tiledItem);
                    else
                        pool.Decos.Add(tiledItem);
                    break;
                case "NPCStatic":
                case "NPCBreastStroke":
                case "NPCBackStroke":
                case "NPCPlunger":
                case "NPCBomberBoy":
                case "EmitterRicochetMan":
                case "EmitterBoomerangMan":
                case "EmitterFisherMan":
                case "EmitterCrab":
                case "EmitterSeaWave":
                case "EmitterFish":
                case "EmitterDraught":
                case "NPCLilo":
                case "NPC1x2OnPoolBoard":
                case "NPC1x2OnKayak":
                case "NPC2x1OnPoolNoodle":
                    tiledItem.Entity = new Entity(_prefabNameToEntityDictionary[tileProperties["Prefab"]].GameObject, _prefabNameToEntityDictionary[tileProperties["Prefab"]].EntityType);
                    Character npc = new Character(tiledItem);
                    // Here SkipXTurns is an instance property of each object, so NPCs of the same
                    // prefab can differ.
                    if (obj.Properties.ContainsKey("SkipXTurns"))
                        npc.SkipXTurns = Convert.ToInt32(obj.Properties["SkipXTurns"]);
                    // NPCs always go into the pool passed in.
                    pool.Characters.Add(npc);
                    break;
                default:
                    throw new Exception($"Object Layer {objectLayer.Name} used to create Tiled Items cannot contains Prefab of Type {tileProperties["Prefab"]}");
            }
        }
    }

    //
    // In Tiled
    // * 1 : the tile "position" is given by the bottom left corner of its bounding box
    // * 2 : the object "position" is given by the top left corner of its bounding box
    // * 3 : (0,0) for tiles and objects is top left corner
    //

    private PropertyDict BuildFreeItemFromTmxObject(TmxObject obj, out FreeItem freeItem)
    {
        string spriteFileName;
        Vector3 position;
        Vector3 scale = Vector3.one;

        // The same FirstGid rule as in BuildAndLoadPools picks the tileset and gives the local
        // index.
        TmxTileset tileset = _tmxMap.Tilesets.Last(e => e.FirstGid <= obj.Tile.Gid);

        // A tileset with one shared source image is an atlas; one without it is a collection whose
        // tiles each carry their own image.
        if (tileset.Image.Source != null)
        {
            // Keeps the tileset name up to and including its last underscore, then adds the
            // 1-based local index as two digits. Tileset "Deco_TS" with FirstGid 10 and gid 14
            // gives "Deco_05".
            spriteFileName = tileset.Name.Substring(0, tileset.Name.LastIndexOf("_") + 1) + string.Format("{0:00}", obj.Tile.Gid - tileset.FirstGid + 1);

            // A 128x64 object on a 64x64 tileset scales by (2, 1, 1).
            scale = new Vector3((float)(obj.Width / tileset.TileWidth), (float)(obj.Height / tileset.TileHeight), 1);
        }
        else
        {
            // Tiles is indexed by position here, which the code takes to match the local tile id.
            TmxImage tiledImage = tileset.Tiles[(obj.Tile.Gid - tileset.FirstGid)].Image;

            //when we are dealing with an individual tiled image in tile set, the convention
            //is to have the image source path in the tile, so we extract the file name from it
            spriteFileName = tiledImage.Source.Substring(tiledImage.Source.LastIndexOf("/") + 1, tiledImage.Source.LastIndexOf(".png") - (tiledImage.Source.LastIndexOf("/") + 1));

            //this one is also a bit tricky : we need to handle a potentially different size
            //per individual image, so we extract the size from the tiled individual image
            //and us it to override the default size of the tileset
            scale = new Vector3(Convert.ToSingle(obj.Width / tiledImage.Width),
                       Convert.ToSingle(obj.Height / tiledImage.Height), 1);
        }

        //based on the c angle of an isosceles triangle we take the center of the rectangled triangle (/2) and its hypotenuse as the angle A
        double hypotenus = Math.Sqrt((obj.Width * obj.Width + obj.Height * obj.Height) / 4);
        // The object is treated as a rectangle pivoting on its anchor corner. Half its diagonal,
        // swung by the rotation plus the diagonal's own
        // angle, reaches the rectangle's centre. Example: a 64x64 object with no rotation gives a
        // half-diagonal of about 45.25 at 45°, so the centre is x+32, y-32.
        double angleA = Mathf.Deg2Rad * obj.Rotation + Math.Atan(obj.Width / obj.Height);
        // After the offset from the existing comment, the result goes through
        // ConvertTMXPositionToIGPosition, which flips Y. Rotated 90°, the same 64x64 object gets
        // angleA of 135°, so the centre lands at x+32, y+32.
        position = ConvertTMXPositionToIGPosition(obj.X + hypotenus * Math.Sin(angleA), obj.Y - hypotenus * Math.Cos(angleA));

        // The entity is left null for the caller to fill in. Rotation is negated and both flip
        // flags are passed through unchanged.
        freeItem = new FreeItem(null, spriteFileName, position, scale, ConvertTMXRotationToIGRotation(obj.Rotation), obj.Tile.HorizontalFlip, obj.Tile.VerticalFlip);

        // The tile must have an entry with properties in its tileset, or the load stops here even
        // though the item was already built.
        TmxTilesetTile tilesetTile = tileset.Tiles.SingleOrDefault(e => e.Id == (obj.Tile.Gid - tileset.FirstGid));
        if (tilesetTile != null)
        {
            return tilesetTile.Properties;
        }
        else
        {
            throw new Exception("Error getting Tile with SpriteName : " + spriteFileName);
        }
    }

    //The TMX position is defined from the top left corner. In IG, the TiledItem coords will be the bottom left corner.
    //Thus the top left x,y position must be recalculated with regards to the item angle and its orientation.
    private PropertyDict BuildTiledItemFromTmxObject(TmxObject obj, out TiledItem tiledItem)
    {
        //get the coords
        TileCoordinates coordinates;
        //I don't know if DirectionEnum will still be needed, but force it to something valid (Up)
        DirectionEnum direction = DirectionEnum.Up;

        //use the angle (divided by 90°) to get the direction
        int angleRatio = (int)Math.Round(Math.IEEERemainder(obj.Rotation, 360) / 90);

        //the order is important : test rotation THEN the vertical flip (rotation can change this one)
        if (angleRatio == 0)
        {
            // The rotation is wrapped to [-180, 180] and divided by 90, then rounded. 270° becomes
            // -90° and ratio -1, 90° gives 1, and both 180° and -180° give ±2, which falls to the
            // last branch. With no rotation the anchor is used as is.
            coordinates = ConvertTMXPositionToIGTileCoordinate(obj.X, obj.Y);
            direction = obj.Tile.VerticalFlip ? DirectionEnum.Down : DirectionEnum.Up;
        }
        else if (angleRatio == 1)
        {
            // Rotated 90°, the anchor is shifted by the width along Y. An object at (128, 192), 64
            // wide on 64-pixel tiles, is converted at (128, 256), giving column 2 and Tiled row 3,
            // which is in-game row 6 on a 10-row map.
            coordinates = ConvertTMXPositionToIGTileCoordinate(obj.X, obj.Y + obj.Width);
            // A vertical flip reverses the direction the rotation produced.
            direction = obj.Tile.VerticalFlip ? DirectionEnum.Left : DirectionEnum.Right;
        }
        else if (angleRatio == -1)
        {
            // Rotated -90°, the anchor is shifted back by the height along X.
            coordinates = ConvertTMXPositionToIGTileCoordinate(obj.X - obj.Height, obj.Y);
            direction = obj.Tile.VerticalFlip ? DirectionEnum.Right : DirectionEnum.Left;
        }
        else
        {
            // Rotated 180°, the anchor is shifted by the width along X and the height along Y.
            coordinates = ConvertTMXPositionToIGTileCoordinate(obj.X - obj.Width, obj.Y + obj.Height);
            direction = obj.Tile.VerticalFlip ? DirectionEnum.Up : DirectionEnum.Down;
        }

        // True when exactly one of the two flips is set; both flips together count as a 180° turn,
        // not a mirror.
        bool mirroredOriginally = ((obj.Tile.HorizontalFlip) && !obj.Tile.VerticalFlip) ||
                                  (!obj.Tile.HorizontalFlip && obj.Tile.VerticalFlip);

        //get the width and height of the tile, and the sprite name
        string spriteFileName;
        int width = 1;
        int height = 1;
        // Width and height come back in map tiles, and the tileset properties are returned to the
        // caller.
        PropertyDict toReturn = GetTilePropertiesFromTileSet(obj.Tile.Gid, out spriteFileName, out width, out height);

        tiledItem = new TiledItem(null, spriteFileName, coordinates, width, height, direction, mirroredOriginally);

        return toReturn;
    }

    /// <summary>
    /// A tile layer cell's X and Y are already grid indices, so only the Y flip is needed.
    /// </summary>
    private PropertyDict BuildTiledItemFromTmxTile(TmxLayerTile layerTile, out TiledItem tiledItem)
    {
        //get the coordinates (tilesetTileX,tilesetTileY) are the Isogame coords, and x,y need flipping
        TileCoordinates coordinates = ConvertTMXTileCoordinateToIGTileCoordinate(layerTile.X, layerTile.Y);

        //get the direction
        //I don't know if DirectionEnum will still be needed, but force it to something valid (Up)
        DirectionEnum direction = DirectionEnum.Up;
        // Tiled encodes 90° turns with the diagonal flag. Diagonal plus horizontal maps to Right
        // and diagonal alone to Left. Without it, a vertical flip maps to Down and anything else
        // to Up. Horizontal and vertical together, a 180° turn, give Down and not mirrored, while
        // a vertical flip alone gives Down and mirrored.
        bool mirrored = false;
        // if isometric, direction left and right will be flipped
        // therefore, up and bottom will have a true isometric representation
        if (layerTile.DiagonalFlip)
        {
            if (layerTile.HorizontalFlip)
            {
                direction = DirectionEnum.Right;
                mirrored =  layerTile.VerticalFlip;
            }
            else
            {
                direction = DirectionEnum.Left;
                mirrored = !layerTile.VerticalFlip;
            }
        }
        else if (layerTile.VerticalFlip)
        {
            direction = DirectionEnum.Down;
            mirrored = !layerTile.HorizontalFlip;
        }
        else
        {
            direction = DirectionEnum.Up;
            mirrored = layerTile.HorizontalFlip;
        }

        //get the width and height of the tile, and the sprite name
        int width = 1;
        int height = 1;
        string spriteFileName;
        // Width and height come back in map tiles; the default of 1 set above is overwritten by
        // the call.
        PropertyDict toReturn = GetTilePropertiesFromTileSet(layerTile.Gid, out spriteFileName, out width, out height);

        tiledItem = new TiledItem(null, spriteFileName, coordinates, width, height, direction, mirrored);
        return toReturn;
    }

    private Vector3 ConvertTMXPositionToIGPosition(double x, double y)
    {
        // Pixels are divided by the map tile size, then multiplied by the in-game tile size. With
        // 64-pixel tiles, TileSize (1,1) and a height of 10, (320, 192) becomes (5, 7, 0).
        float posX = Convert.ToSingle(x) / _tmxMap.TileWidth * ScriptableObjectsManager.Settings.TileSize.x;
        float posY = (_tmxMap.Height - Convert.ToSingle(y) / _tmxMap.TileHeight) * ScriptableObjectsManager.Settings.TileSize.y;
        return new Vector3(posX, posY, 0);
    }

    //This method is used in the case of an object that is a tile
    //the y position in TMX is relative to the bottom left corner of the object
    //thus full height need to de deducted to get the upper left corner object position
    private TileCoordinates ConvertTMXPositionToIGTileCoordinate(double x, double y)
    {
        // Y is reduced by one tile height because a tile object's Y is its bottom edge. (130, 192)
        // on 64-pixel tiles gives column 2 and Tiled row 2; floor keeps positions inside a cell
        // from spilling into the next one.
        int tilesetTileX = Convert.ToInt32(Math.Floor(x / _tmxMap.TileWidth));
        int tilesetTileY = Convert.ToInt32(Math.Floor((y - _tmxMap.TileHeight) / _tmxMap.TileHeight));
        return ConvertTMXTileCoordinateToIGTileCoordinate(tilesetTileX, tilesetTileY);
    }

    //X : isogame matches TMX
    //Y : the coordinate need to be flipped (TMX : Bottom left, IG : top left)
    private TileCoordinates ConvertTMXTileCoordinateToIGTileCoordinate(int tilesetTileX, int tilesetTileY)
    {
        // Flips rows so Tiled row 0 (the top) becomes Height-1; on a 10-row map row 0 becomes 9
        // and row 9 becomes 0.
        return new TileCoordinates(tilesetTileX, _tmxMap.Height - tilesetTileY - 1);
    }

    private float ConvertTMXRotationToIGRotation(double rot)
    {
        // Tiled's rotation is negated before it is used as the in-game angle.
        return -Convert.ToSingle(rot);
    }

    /// <summary>
    /// Size comes back in whole map tiles. A 128x64 atlas tileset on a 64-pixel map gives 2x1, and
    /// a 96-pixel-wide image rounds to 2.
    /// </summary>
    private PropertyDict GetTilePropertiesFromTileSet(int Gid, out string spriteFileName, out int width, out int height)
    {
        try
        {
            TmxTileset tileset = _tmxMap.Tilesets.Last(e => e.FirstGid <= Gid);
            if (tileset.Image.Source != null)
            {
                spriteFileName = tileset.Name.Substring(0, tileset.Name.LastIndexOf("_") + 1) + string.Format("{0:00}", (Gid - tileset.FirstGid + 1));
                width = (int)Math.Round(tileset.TileWidth / (double)_tmxMap.TileWidth);
                height = (int)Math.Round(tileset.TileHeight / (double)_tmxMap.TileHeight);
            }
            else
            {
                TmxImage tiledImage = tileset.Tiles[(Gid - tileset.FirstGid)].Image;

                //when we are dealing with an individual tiled image in tile set, the convention
                //is to have the image source path in the tile, so we extract the file name from it
                spriteFileName = tiledImage.Source.Substring(tiledImage.Source.LastIndexOf("/") + 1, tiledImage.Source.LastIndexOf(".png") - (tiledImage.Source.LastIndexOf("/") + 1));

                //this one is also a bit tricky : we need to handle a potentially different size
                //per individual image, so we extract the size from the tiled individual image
                //and us it to override the default size of the tileset
                width = (int)Math.Round(tiledImage.Width.Value / (double)_tmxMap.TileWidth);
                // Width.Value and Height.Value throw when a collection image has no size recorded;
                // the catch below wraps that like any other error.
                height = (int)Math.Round(tiledImage.Height.Value / (double)_tmxMap.TileHeight);
            }

            // The properties come from the tile whose Id equals the local index; a tile with no
            // entry falls through to the throw below.
            TmxTilesetTile tilesetTile = tileset.Tiles.SingleOrDefault(e => e.Id == (Gid - tileset.FirstGid));
            if (tilesetTile != null)
            {
                return tilesetTile.Properties;
            }

            // Thrown inside the try, so the catch wraps it again and the final message holds both
            // the gid and the sprite name.
            throw new Exception("Error getting Tile with SpriteName : " + spriteFileName);
        }
        catch (Exception e)
        {
            // Only the message survives the wrap; the original exception is not attached as the
            // inner exception.
            throw new Exception("Error getting Tile Properties from tileset with Gid " + Gid + " : " + e.Message);
        }
    }
}
