// Stand-in for Unity UI (UnityEngine.UI, plus Canvas and CanvasGroup): plain state, nothing is laid
// out or drawn. Selectables track pointer and selection state and are off under a CanvasGroup that is not
// interactable; Button invokes onClick on click/submit.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        /// <summary>
        /// Does nothing in this stub. Unity's version runs a layout and update pass over all
        /// canvases.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        bool isInteractable = true, isPointerInside, isPointerDown, hasSelection;

        /// <summary>Turning it off drops the selection, as in Unity.</summary>
        public bool interactable
        {
            get => isInteractable;
            set
            {
                isInteractable = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }

        public Image image { get; set; }

        protected override void Awake() { if (image == null) image = GetComponent<Image>(); }

        protected SelectionState currentSelectionState =>
            !IsInteractable() ? SelectionState.Disabled : isPointerDown ? SelectionState.Pressed :
            hasSelection ? SelectionState.Selected : isPointerInside ? SelectionState.Highlighted : SelectionState.Normal;

        /// <summary>Off as well while an enabled CanvasGroup on this object or above it is not interactable.</summary>
        public virtual bool IsInteractable()
        {
            if (!isInteractable) return false;
            // Unlike Unity, the walk never stops at a group that ignores parent groups, because
            // this stub's CanvasGroup has no ignoreParentGroups setting. The groups are also
            // checked on every call instead of being cached.
            for (var t = transform; t != null; t = t.parent)
                foreach (var group in t.gameObject.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.interactable) return false;
            return true;
        }

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        public virtual void OnMove(AxisEventData eventData) { }
        /// <summary>
        /// Any pointer button selects and presses here because eventData is ignored. Unity's
        /// Selectable reacts only to the left button.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { if (IsInteractable()) Select(); isPointerDown = true; }
        public virtual void OnPointerUp(PointerEventData eventData) => isPointerDown = false;
        public virtual void OnPointerEnter(PointerEventData eventData) => isPointerInside = true;
        public virtual void OnPointerExit(PointerEventData eventData) => isPointerInside = false;
        public virtual void OnSelect(BaseEventData eventData) => hasSelection = true;
        public virtual void OnDeselect(BaseEventData eventData) => hasSelection = false;

        protected override void OnDisable() { isPointerInside = isPointerDown = hasSelection = false; base.OnDisable(); }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        void Press()
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }

        /// <summary>
        /// Any button triggers a click here, while Unity's Button invokes onClick only for the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Press();
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class LayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public int constraintCount { get; set; } = 2;
    }

    public class ScrollRect : UIBehaviour { }
}
