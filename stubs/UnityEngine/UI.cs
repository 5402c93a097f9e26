// Stand-in for the Unity engine (not the engine itself): UnityEngine.Events and the UnityEngine.UI controls as
// stored state; a control that gets a new value fires its onValueChanged, as the engine's do.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToList()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.black;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : MonoBehaviour
    {
        bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }

    public class Dropdown : MonoBehaviour
    {
        int selected;
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        /// <summary>
        /// Stores any int as given. Unity's Dropdown clamps the value into the range of its options
        /// before storing it and firing the event.
        /// </summary>
        public int value { get { return selected; } set { if (selected == value) return; selected = value; onValueChanged.Invoke(value); } }
        public void AddOptions(List<string> names) { options.AddRange(names.Select(n => new OptionData { text = n })); }

        public class OptionData { public string text; }
    }

    public class AspectRatioFitter : MonoBehaviour
    {
        public float aspectRatio = 1f;
    }
}
