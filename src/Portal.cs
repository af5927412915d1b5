using UnityEngine;

/// <summary>
/// Represents a portal of the game
/// </summary>
public class Portal : TiledItem
{
    public int PortalId;                // Portal unique Id
    public int PoolId;                  // Pool id of the portal
    public int DestinationId;            // Destination id

    /// <summary>
    /// Initializes a new instance of the <see cref="Portal"/> class.
    /// </summary>
    public Portal() : base()
    {
    }

    /// <summary>
    /// Position, size and direction come from tiledItem through the TiledItem copy constructor.
    /// </summary>
    public Portal(int portalId, int poolId, int destinationId, TiledItem tiledItem) : base(tiledItem)
    {
        PortalId = portalId;
        PoolId = poolId;
        DestinationId = destinationId;
    }
}
