/// <summary>
/// Marks an AI-moved floating object, told apart from swimmers when frontal crashes are resolved.
/// </summary>
public interface IMoveablePoolObjectController
{
}
