// Stand-in for Unity's CanvasGroup (see README): keeps alpha, interactable and blocksRaycasts for its UI subtree.
namespace UnityEngine
{
    public sealed class CanvasGroup : Component
    {
        [SerializeField] private float _alpha = 1f;
        [SerializeField] private bool _interactable = true;
        [SerializeField] private bool _blocksRaycasts = true;

        public float alpha
        {
            get => _alpha;
            set => _alpha = System.Math.Clamp(value, 0f, 1f);
        }

        public bool interactable
        {
            get => _interactable;
            set => _interactable = value;
        }

        public bool blocksRaycasts
        {
            get => _blocksRaycasts;
            set => _blocksRaycasts = value;
        }
    }
}
