using UnityEngine;

/// <summary>
/// Represents one object of the data file.
/// </summary>
public class PoolObject : TiledItem
{
    /// <summary>
    /// Nullable, so "never set" can be told apart from an explicit 0. The getter reports 0 in both
    /// cases.
    /// </summary>
    private int? _nbMovesPerTurn;
    public int NbCompletedMoves { get; set; }

    public int NbMovesPerTurn
    {
        get
        {
            if (!_nbMovesPerTurn.HasValue) return 0;
            return _nbMovesPerTurn.Value;
        }
        set { _nbMovesPerTurn = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PoolObject"/> class.
    /// </summary>
    public PoolObject() : base()
    {
    }

    public PoolObject(TiledItem tiledItem) : base(tiledItem)
    {
    }

    /// <summary>
    /// Initializes a copy of a PoolObject instance.
    /// </summary>
    /// <param name="original">The original PoolObject instance.</param>
    public PoolObject(PoolObject original) : this((TiledItem)original)
    {
        NbCompletedMoves = original.NbCompletedMoves;
        // Copies through the getter, so an unset source becomes an explicit 0 in the copy. A later
        // preserving load then keeps that 0.
        _nbMovesPerTurn = original.NbMovesPerTurn;
    }

    public void LoadDefaultValues(bool preserveExistingValues = false)
    {
    }

    public void LoadMovingValues(int nbMovesPerTurnByDefault, int nbCompletedMove, bool preserveExistingValues = false)
    {
        // When preserving, only an unset per-turn count takes the default. NbCompletedMoves is
        // overwritten either way.
        if (!preserveExistingValues || !_nbMovesPerTurn.HasValue)
            _nbMovesPerTurn = nbMovesPerTurnByDefault;
        NbCompletedMoves = nbCompletedMove;
    }
}
