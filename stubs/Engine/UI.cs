// Stand-in for the engine's UI and TextMeshPro, plain: images, buttons, sliders, texts and dropdowns
// keep their values; a button's click, a slider's and a dropdown's change fire their events; pointer
// handlers are called by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new();
        /// <summary>
        /// Only isActiveAndEnabled is checked; there is no interactable flag here, unlike Unity's
        /// Button, which also skips clicks while it is not interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class Slider : Behaviour
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public float minValue;
        public float maxValue = 1;
        public bool wholeNumbers;
        [SerializeField] float m_Value;
        public SliderEvent onValueChanged = new();

        /// <summary>Clamped to the range; a change fires onValueChanged.</summary>
        public float value
        {
            get => m_Value;
            set
            {
                var v = Mathf.Clamp(wholeNumbers ? Mathf.RoundToInt(value) : value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.UI;

    public struct TMP_CharacterInfo
    {
        public char character;
        public float pointSize;
    }

    public class TMP_TextInfo
    {
        public TMP_CharacterInfo[] characterInfo = Array.Empty<TMP_CharacterInfo>();
    }

    public class TMP_Text : Graphic
    {
        [SerializeField] string m_text = "";
        public float fontSize = 36;
        internal TMP_TextInfo textInfo { get; } = new();
        public event Action<TMP_TextInfo> OnPreRenderText;

        /// <summary>Setting the text lays it out and fires OnPreRenderText, as a redraw would.</summary>
        public string text
        {
            get => m_text;
            set
            {
                m_text = value ?? "";
                // There is one entry per character of the string, rich-text tags included, all at
                // the current fontSize; TextMeshPro removes tags and lays the text out itself.
                textInfo.characterInfo = m_text.Select(c => new TMP_CharacterInfo { character = c, pointSize = fontSize }).ToArray();
                OnPreRenderText?.Invoke(textInfo);
            }
        }

        public void SetText(string sourceText) => text = sourceText;

        public float alpha
        {
            get => color.a;
            set => color = new Color(color.r, color.g, color.b, value);
        }
    }

    public class TMP_Dropdown : Behaviour
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options = new();
        [SerializeField] int m_Value;
        public DropdownEvent onValueChanged = new();

        /// <summary>Clamped to the options; a change fires onValueChanged.</summary>
        public int value
        {
            get => m_Value;
            set
            {
                var v = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
