// Stand-in for Unity's UI Selectable and InputField: a single-line field that, while focused, takes the typed characters at its caret.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        // Selection only shows as an InputField's focus here.
        public virtual void Select() { }
    }

    public class InputField : Selectable
    {
        [SerializeField] Text m_TextComponent;
        [SerializeField] string m_Text = "";
        public int characterLimit;
        public Color caretColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        int caret;
        bool activated;

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }

        // As in Unity, a text longer than the character limit is cut to it.
        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = characterLimit > 0 && value.Length > characterLimit ? value.Substring(0, characterLimit) : value;
                caret = System.Math.Min(caret, m_Text.Length);
                UpdateLabel();
            }
        }

        public int caretPosition { get { return caret; } set { caret = Mathf.Clamp(value, 0, m_Text.Length); } }
        public bool isFocused { get { return activated; } }

        public void ActivateInputField() { if (IsActive()) activated = true; }
        public void DeactivateInputField() { activated = false; }
        public override void Select() { ActivateInputField(); }

        void OnDisable() { DeactivateInputField(); }

        // Typing, as a keyboard would: printable characters go in at the caret, Backspace deletes before it; Return is left to the game.
        void Update()
        {
            if (!activated || Input.inputString.Length == 0)
                return;
            foreach (char c in Input.inputString)
            {
                if (c == '\b')
                {
                    if (caret > 0)
                        m_Text = m_Text.Remove(--caret, 1);
                }
                else if (c >= ' ' && c != (char)127 && (characterLimit == 0 || m_Text.Length < characterLimit))
                {
                    m_Text = m_Text.Insert(caret++, c.ToString());
                }
            }
            UpdateLabel();
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_Text;
        }
    }
}
