// Stand-in for TextMesh Pro (TMPro): text components and the input field. Text is only stored;
// nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = string.Empty;
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public string text { get; set; } = string.Empty;

        public int caretPosition { get; set; }

        // A field has focus while it is the selected UI element, so selecting another field
        // takes the focus away.
        public bool isFocused => (object)currentSelected == this;

        public void ActivateInputField()
        {
            Select();
        }

        // While focused, the field takes the characters typed this frame, as the engine's field
        // does from its keyboard events.
        void Update()
        {
            if (isFocused)
                foreach (var c in UnityEngine.Input.inputString)
                    if (!char.IsControl(c)) text += c;
        }
    }
}
