// Stand-in for part of Unity's UI (UnityEngine.UI.dll) and events, written for this module from
// what its scripts call; not Unity's code. Nothing is drawn: each component holds what it would
// show, and a tap is the Button's onClick.Invoke().
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;

        public UnityEvent onClick { get; } = new UnityEvent();
    }
}
