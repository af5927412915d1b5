// Stand-in for Unity's UI LayoutElement (see README): keeps the preferred size; no layout is computed.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : MonoBehaviour
    {
        [SerializeField] private float _preferredWidth = -1f;
        [SerializeField] private float _preferredHeight = -1f;

        public float preferredWidth
        {
            get => _preferredWidth;
            set => _preferredWidth = value;
        }

        public float preferredHeight
        {
            get => _preferredHeight;
            set => _preferredHeight = value;
        }
    }
}
