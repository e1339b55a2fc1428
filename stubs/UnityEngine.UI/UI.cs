// Stand-in for Unity's UI and event packages (not Unity): the UI components' state, with the
// members the game's scripts call. Nothing is drawn; the example prints what would show.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> _calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { _calls.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in _calls.ToArray())
                call();
        }
    }
}

namespace UnityEngine.EventSystems { }

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// In Unity this is a property whose setter also updates the selectable's state; here it is
        /// a plain field.
        /// </summary>
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Image : MonoBehaviour
    {
        /// <summary>
        /// Unity's Image.Type also has Sliced and Tiled, so Filled is 1 here but 3 in Unity.
        /// </summary>
        public enum Type { Simple, Filled }

        /// <summary>
        /// Unity's FillMethod also has Radial90, Radial180 and Radial360.
        /// </summary>
        public enum FillMethod { Horizontal, Vertical }

        public enum OriginHorizontal { Left, Right }

        public enum OriginVertical { Bottom, Top }

        public Sprite sprite;
        public Type type;
        public FillMethod fillMethod;
        public int fillOrigin;

        [SerializeField]
        float _fillAmount = 1f;

        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    /// <summary>
    /// Its textComponent shows the text, as in Unity.
    /// </summary>
    public class InputField : Selectable
    {
        public Text textComponent;

        [SerializeField]
        string _text = "";

        public string text
        {
            get { return _text; }
            set
            {
                _text = value;
                if (textComponent) textComponent.text = value;
            }
        }
    }

    public class ScrollRect : MonoBehaviour { }

    public class Scrollbar : Selectable { }

    public class GridLayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();
    }
}
