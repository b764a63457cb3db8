// Stands in for Unity's UnityEngine.UI.Text: holds a label's text and size (nothing is drawn).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string _text = "";

        public virtual string text
        {
            get => _text;
            set => _text = value ?? "";
        }

        public int fontSize { get; set; } = 14;
    }
}
