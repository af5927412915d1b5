/// <summary>
/// An AI-moved swimmer; a threatening one makes the others bounce back or drown.
/// </summary>
public interface IMoveableNPCController : IMoveableAIController
{
    bool IsThreateningCharacter { get; }
}
