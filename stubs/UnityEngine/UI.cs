// Stand-in for Unity's UI types (UnityEngine.UI: Graphic, MaskableGraphic, Text, Image, Button,
// Outline; UnityEngine.UIVertex) and its events (UnityEngine.Events: UnityAction, UnityEvent).
// Nothing is drawn: the components hold what the game sets, and a button's onClick runs its
// listeners when the host clicks it. Written for this project from the game's calls.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>A vertex of a UI mesh; no mesh is built here.</summary>
    public struct UIVertex
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        /// <summary>Calls the listeners in the order they were added; those added meanwhile wait for
        /// the next call.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        /// <summary>Whether the point on the screen hits this graphic.</summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            return true;
        }

        /// <summary>Fills the graphic's mesh; there is no mesh here, so nothing calls it.</summary>
        protected virtual void OnFillVBO(List<UIVertex> vbo)
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // Not copied by Instantiate: a copy starts with no listeners of its own.
        [System.NonSerialized]
        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        /// <summary>The host's click runs onClick only while this is true.</summary>
        public bool interactable = true;

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
        }

        /// <summary>The button's target image: the Image on the button's object.</summary>
        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }

    /// <summary>The outline effect on a graphic: only switched on and off.</summary>
    public class Outline : MonoBehaviour
    {
    }
}
