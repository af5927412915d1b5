// Stand-in for Unity's UI CanvasScaler (see README): keeps its width/height match; no canvas is scaled.
namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        [SerializeField] private float _matchWidthOrHeight;

        public float matchWidthOrHeight
        {
            get => _matchWidthOrHeight;
            set => _matchWidthOrHeight = value;
        }
    }
}
