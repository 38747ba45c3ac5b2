// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events) and for TextMeshPro (TMPro):
// the widgets hold what the scripts set and read; the host clicks, types and selects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> calls = new();
        public void AddListener(Action call) => calls.Add(call);
        public void Invoke() { foreach (Action call in calls.ToList()) call(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class Image : UIBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : UIBehaviour
    {
        public string text;
        public Color color;
    }

    public class Button : UIBehaviour
    {
        public UnityEvent onClick = new();
        public bool interactable = true;
    }
}

namespace TMPro
{
    public class TMP_Text : UIBehaviour
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : UIBehaviour
    {
        public string text = "";
    }

    public class TMP_Dropdown : UIBehaviour
    {
        public int value;
    }
}
