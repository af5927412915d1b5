/*
 * Tiled item with turn-based character state: turns to skip, threat level, whether it can receive
 * molus, and moves per turn. Most of these values sit in nullable fields so the Load*Values
 * methods can tell unset from set. With preserveExistingValues true they fill only fields that are
 * still null; otherwise they overwrite. SkipXTurns and ThreatLevel throw until a value is set.
 * CanReceiveMolus and NbMovesPerTurn read as false and 0 when unset. The visual offsets are public
 * fields wrapped by properties.
 */
using UnityEngine;

public class Character : TiledItem
{
    private int? _skipXTurns;
    private int? _threatLevel;
    private bool? _canReceiveMolus;

    /// <summary>
    /// Reading this before any value is set throws InvalidOperationException from Nullable.Value.
    /// ThreatLevel behaves the same way.
    /// </summary>
    public int SkipXTurns
    {
        get { return _skipXTurns.Value; }
        set { _skipXTurns = value; }
    }
    public int ThreatLevel
    {
        get { return _threatLevel.Value; }
        set { _threatLevel = value; }
    }
    public bool CanReceiveMolus
    {
        get
        {
            if (!_canReceiveMolus.HasValue)
            {
                return false;
            }
            return _canReceiveMolus.Value;
        }
        set { _canReceiveMolus = value; }
    }
    public int SkipXTurnsMolusEffectOffset { get; set; }


    private int? _nbMovesPerTurn;

    public int NbCompletedMoves { get; set; }

    public int NbMovesPerTurn
    {
        get
        {
            if (!_nbMovesPerTurn.HasValue)
            {
                return 0;
            }
            return _nbMovesPerTurn.Value;
        }
        set { _nbMovesPerTurn = value; }
    }

    public Vector3 _visualPositionOffset;
    public Vector3 VisualPositionOffset
    {
        get { return _visualPositionOffset; }
        set { _visualPositionOffset = value; }
    }
    public Vector3 _visualScaleOffset;
    public Vector3 VisualScaleOffset
    {
        get { return _visualScaleOffset; }
        set { _visualScaleOffset = value; }
    }
    public int _visualSortingOrderOffset;
    public int VisualSortingOrderOffset
    {
        get { return _visualSortingOrderOffset; }
        set { _visualSortingOrderOffset = value; }
    }

    public Character() { }
    public Character(TiledItem tiledItem) : base(tiledItem) { }
    /// <summary>
    /// Copies through the properties. Copying a character with an unset SkipXTurns or ThreatLevel
    /// therefore throws. An unset CanReceiveMolus or NbMovesPerTurn becomes a stored false or 0,
    /// which later preserving loads will then keep.
    /// </summary>
    public Character(Character original) : base(original)
    {
        _skipXTurns = original.SkipXTurns;
        _threatLevel = original.ThreatLevel;
        _canReceiveMolus = original.CanReceiveMolus;
        SkipXTurnsMolusEffectOffset = original.SkipXTurnsMolusEffectOffset;
        NbCompletedMoves = original.NbCompletedMoves;
        _nbMovesPerTurn = original.NbMovesPerTurn;

        _visualPositionOffset = original.VisualPositionOffset;
        _visualScaleOffset = original.VisualScaleOffset;
        _visualSortingOrderOffset = original.VisualSortingOrderOffset;
    }

    /// <summary>
    /// Example: with preserveExistingValues true, an existing skip value of 2 is kept, while a null
    /// threat level takes threatLevelByDefault.
    /// </summary>
    public void LoadCharacterValues(int skipXTurnsByDefault, int threatLevelByDefault, bool preserveExistingValues = false)
    {
        if (!preserveExistingValues || !_skipXTurns.HasValue)
        {
            _skipXTurns = skipXTurnsByDefault;
        }
        if (!preserveExistingValues || !_threatLevel.HasValue)
        {
            _threatLevel = threatLevelByDefault;
        }
    }

    /// <summary>
    /// NbCompletedMoves is overwritten on every call, whatever preserveExistingValues says.
    /// </summary>
    public void LoadMovingValues(int nbMovePerTurnByDefault, int nbCompletedMove, bool preserveExistingValues = false)
    {
        if (!preserveExistingValues || !_nbMovesPerTurn.HasValue)
        {
            _nbMovesPerTurn = nbMovePerTurnByDefault;
        }

        NbCompletedMoves = nbCompletedMove;
    }

    public void LoadMolusEffectReceiverValues(bool canReceiveMolusByDefault, bool preserveExistingValues = false)
    {
        if (!preserveExistingValues || !_canReceiveMolus.HasValue)
        {
            _canReceiveMolus = canReceiveMolusByDefault;
        }
    }

}
