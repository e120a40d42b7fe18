// Stand-in for UnityEngine.UI: graphics (Image, RawImage, Text) that keep what is set on them and
// rebuild their mesh on the frame loop when marked dirty, and selectables (Button, Slider) that
// react to pointer events delivered through UnityEngine.EventSystems.ExecuteEvents.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>The vertices a graphic builds in OnPopulateMesh.</summary>
    public class VertexHelper
    {
        private readonly List<(Vector3 position, Color color)> vertices = new List<(Vector3, Color)>();

        public int currentVertCount => vertices.Count;

        public void Clear() => vertices.Clear();

        internal void AddVert(Vector3 position, Color color) => vertices.Add((position, color));
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        private readonly VertexHelper vertexHelper = new VertexHelper();
        private bool rebuildQueued;

        public virtual Color color
        {
            get => m_Color;
            set
            {
                if (m_Color == value)
                    return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetMaterialDirty() => QueueRebuild();

        /// <summary>The mesh is rebuilt (OnPopulateMesh) once on the frame loop, when the graphic is active.</summary>
        public virtual void SetVerticesDirty() => QueueRebuild();

        /// <summary>A quad of the rect's size around its position, in the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            var rect = rectTransform;
            Vector2 size = rect == null ? Vector2.zero : rect.sizeDelta;
            float halfWidth = size.x * 0.5f, halfHeight = size.y * 0.5f;
            vh.AddVert(new Vector3(-halfWidth, -halfHeight, 0f), m_Color);
            vh.AddVert(new Vector3(-halfWidth, halfHeight, 0f), m_Color);
            vh.AddVert(new Vector3(halfWidth, halfHeight, 0f), m_Color);
            vh.AddVert(new Vector3(halfWidth, -halfHeight, 0f), m_Color);
        }

        private void QueueRebuild()
        {
            if (rebuildQueued)
                return;
            rebuildQueued = true;
            EngineLoop.AddTicker(() =>
            {
                if (!IsAlive(this))
                    return false;
                if (!IsActive())
                    return true;
                rebuildQueued = false;
                OnPopulateMesh(vertexHelper);
                return false;
            });
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set
            {
                if (m_Sprite == value)
                    return;
                m_Sprite = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }

        /// <summary>Kept between 0 and 1, as the engine keeps it.</summary>
        public float fillAmount
        {
            get => m_FillAmount;
            set
            {
                float clamped = Math.Clamp(value, 0f, 1f);
                if (m_FillAmount == clamped)
                    return;
                m_FillAmount = clamped;
                SetVerticesDirty();
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture
        {
            get => m_Texture;
            set
            {
                if (m_Texture == value)
                    return;
                m_Texture = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        /// <summary>Null is stored as the empty string.</summary>
        public virtual string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value)
                    return;
                m_Text = value;
                SetVerticesDirty();
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            // The engine also runs a state transition and may deselect the object when this turns
            // off; this stub only stores the flag.
            set => m_Interactable = value;
        }

        protected bool isPointerInside { get; set; }

        protected bool isPointerDown { get; set; }

        /// <summary>Its own flag, and no enabled CanvasGroup on it or above it with interactable off.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            // Unlike the engine, where a CanvasGroup with ignoreParentGroups set stops the walk
            // upward, every enabled group up to the root counts here.
            for (var t = transform; t != null; t = t.parent)
                foreach (var group in t.gameObject.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.interactable)
                        return false;
            return true;
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => isPointerInside = true;

        public virtual void OnPointerExit(PointerEventData eventData) => isPointerInside = false;

        public virtual void OnPointerDown(PointerEventData eventData) => isPointerDown = true;

        public virtual void OnPointerUp(PointerEventData eventData) => isPointerDown = false;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value;
        }

        /// <summary>Raises onClick while the button is active, enabled and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The engine also returns when eventData.button is not the left button; this stub
            // raises onClick for any button.
            if (!IsActive() || !IsInteractable())
                return;
            m_OnClick.Invoke();
        }

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Slider : Selectable
    {
        /// <summary>A press counts only while the slider is active, enabled and interactable.</summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            // The engine also requires the left button and then moves the value to the pointer;
            // this stub only sets the pressed flag.
            if (!IsActive() || !IsInteractable())
                return;
            base.OnPointerDown(eventData);
        }
    }

    public class CanvasScaler : UIBehaviour
    {
    }
}
