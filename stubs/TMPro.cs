// Stand-in for TextMesh Pro: texts, the input field and the dropdown, without any rendering.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class TMP_InputField : Selectable
    {
        private string currentText = "";

        public UnityEvent<string> onValueChanged { get; } = new UnityEvent<string>();

        /// <summary>
        /// onValueChanged fires whenever the text changes.
        /// </summary>
        public string text
        {
            get => currentText;
            set
            {
                string newText = value ?? "";
                if (newText != currentText)
                {
                    currentText = newText;
                    onValueChanged.Invoke(newText);
                }
            }
        }
    }

    public class TMP_Dropdown : Selectable
    {
        private int selected;

        public List<OptionData> options { get; } = new List<OptionData>();

        /// <summary>
        /// Kept within the options, as the dropdown does.
        /// </summary>
        public int value
        {
            get => selected;
            set => selected = Math.Clamp(value, 0, Math.Max(options.Count - 1, 0));
        }

        public void ClearOptions()
        {
            options.Clear();
            selected = 0;
        }

        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
        }

        public class OptionData
        {
            public string text;
        }
    }
}
