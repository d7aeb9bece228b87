// Stand-in for the engine's UI and service modules: UnityEngine.EventSystems, UnityEngine.UI,
// UnityEngine.Events, UnityEngine.Analytics and UnityEngine.Audio (only the parts the game uses).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public abstract class BaseEventData { }

    public class PointerEventData : BaseEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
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

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic { }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = string.Empty;
    }

    public class Selectable : UIBehaviour
    {
        // The one selected UI element (the engine keeps this in its event system); selecting
        // another element deselects the previous one.
        internal static Selectable currentSelected;

        public virtual void Select()
        {
            currentSelected = this;
        }
    }
}

namespace UnityEngine.Events
{
    public abstract class UnityEventBase { }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        // Listeners are attached in the engine's editor, which the stand-in does not have, so
        // there is nothing to call.
        public void Invoke() { }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

    // Nothing is sent anywhere; every event is accepted.
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => AnalyticsResult.Ok;

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) => AnalyticsResult.Ok;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
