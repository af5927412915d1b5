// Stand-in for Unity's UnityEngine assembly (see README): the engine is not rebuilt here.
namespace UnityEngine
{
}
