/// <summary>
/// Int form of GenericHolder, marked serializable and adding no members.
/// </summary>
[System.Serializable]
public class IntHolder : GenericHolder<int>
{
}
