// Stand-in for the Unity engine: UnityEngine.UI (Graphic, Text, Image, Button, Slider, ScrollRect, VerticalLayoutGroup) and Canvas, CanvasGroup. Nothing is drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        // Unity's shared default UI material, used by every graphic that has none of its own.
        private static Material s_DefaultUI;

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material material
        {
            get
            {
                if (m_Material != null)
                {
                    return m_Material;
                }
                return s_DefaultUI ?? (s_DefaultUI = new Material { name = "Default UI Material" });
            }
            set { m_Material = value; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] protected string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    public class ScrollRect : UIBehaviour
    {
    }

    public class VerticalLayoutGroup : UIBehaviour
    {
    }

    /// <summary>
    /// onClick fires on a pointer click while the button is active and enabled.
    /// </summary>
    public class Button : UIBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        /// <summary>
        /// Unity's Button also ignores clicks that are not the left button or that come while it is
        /// not interactable; this stub checks only IsActive and never reads eventData, so a null
        /// eventData works here.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive())
            {
                return;
            }
            onClick.Invoke();
        }
    }

    /// <summary>
    /// value is clamped to [minValue, maxValue].
    /// </summary>
    public class Slider : UIBehaviour
    {
        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] protected float m_Value;

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        /// <summary>
        /// Unity's Slider also rounds when wholeNumbers is on and raises onValueChanged on a
        /// change; this stub only clamps and stores.
        /// </summary>
        protected virtual void Set(float input)
        {
            m_Value = Mathf.Clamp(input, minValue, maxValue);
        }
    }
}

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        [SerializeField] private Camera m_Camera;

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }
    }
}
