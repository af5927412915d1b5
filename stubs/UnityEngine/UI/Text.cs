// Stand-in for Unity's UI Text (see README): keeps its string and colour.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField] private string _text = "";

        public virtual string text
        {
            get => _text;
            set => _text = value;
        }
    }
}
