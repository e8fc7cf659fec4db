// Stand-in for the Unity engine, not the engine: the UI controls, the text and the selection the scripts use.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>
        /// Only records the object and logs a change; Unity's EventSystem also sends deselect and
        /// select events to the objects involved.
        /// </summary>
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected != currentSelectedGameObject) Engine.Say("selected: " + (selected == null ? "nothing" : selected.name));
            currentSelectedGameObject = selected;
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// A plain field here; in Unity setting interactable also updates the control's visual
        /// state.
        /// </summary>
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class Toggle : Selectable { }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        string shown = "";
        public float fontSize = 36;

        public string text
        {
            get => shown;
            set
            {
                if (shown != value) Engine.Say("text: " + name + " \"" + value + "\"");
                shown = value;
            }
        }

        public void SetText(string text) => this.text = text;
    }

    public class TMP_Dropdown : UnityEngine.UI.Selectable
    {
        public List<string> options = new List<string>();
        /// <summary>
        /// Options are plain strings and the caption a string in this stub, whereas TextMesh Pro's
        /// dropdown holds OptionData entries and a text component.
        /// </summary>
        public string captionText = "";
        int index;

        // Kept within the options; setting it shows that option.
        public int value
        {
            get => index;
            set
            {
                // Unlike TextMesh Pro, setting the value raises no value-changed event here.
                index = Math.Max(0, Math.Min(value, options.Count - 1));
                RefreshShownValue();
            }
        }

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> options) => this.options.AddRange(options);

        public void RefreshShownValue()
        {
            string caption = options.Count > 0 ? options[index] : "";
            if (caption != captionText) Engine.Say("text: " + name + " \"" + caption + "\"");
            captionText = caption;
        }
    }
}
