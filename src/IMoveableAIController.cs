using System.Collections.Generic;

/// <summary>
/// A controller moved by its AI behaviour during the computer turn, with the forecast of its next move.
/// </summary>
public interface IMoveableAIController
{
    //Whether the move will be completed
    bool WillCompleteMove { get; set; }
    //Bounce back known only when a frontal crash occures
    BounceBackTypeEnum ForseenBounceBackFromFrontalCrash { get; set; }
    AbstractMoveableAIBaseBehaviour MoveableAIBehaviour { get; }

    void UpdateForseenCoordinatesAndDirection(TileCoordinates forseenCoordinates, DirectionEnum forseenDirection);
    List<TileCoordinates> GetCurrentOccupiedTiles();
    List<TileCoordinates> GetForseenOccupiedTiles();
}
