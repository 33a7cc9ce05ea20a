// Stand-in for Unity's UI and EventSystems modules (a whole engine, not rebuilt): widgets keep
// what was set; a button's onClick is invoked by the host.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    /// <summary>
    /// The value always stays within minValue..maxValue; the fill's right anchor follows it.
    /// </summary>
    public class Slider : Selectable
    {
        float m_Value;
        float m_MaxValue = 1f;

        public RectTransform fillRect;

        public float minValue { get; set; }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                this.value = m_Value;
            }
        }

        public float value
        {
            get { return m_Value; }
            set
            {
                m_Value = Mathf.Clamp(value, minValue, maxValue);
                if (fillRect != null)
                    fillRect.anchorMax = new Vector2(maxValue > minValue ? (m_Value - minValue) / (maxValue - minValue) : 0, fillRect.anchorMax.y);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
