/// <summary>
/// Pool object that requests removal at move end once its completed moves reach DepopAfterXMoves.
/// </summary>
public class MoveableDepopablePoolObjectBehaviour : MoveablePoolObjectBehaviour
{
    public ushort DepopAfterXMoves = 1;

    public override void EndMove()
    {
        if (MoveableController.NbCompletedMoves >= DepopAfterXMoves)
        {
            MoveableController.IsRequestingDepop = true;
        }

        base.EndMove();
    }
}
