// Stand-in for Unity's UnityEngine.Assertions namespace (see README): MultipleSpritesController imports it but calls none of its members.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
