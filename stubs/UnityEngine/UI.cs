// Stand-in for UnityEngine.UI (Text, Image), UnityEngine.EventSystems (pointer enter/exit), Entitas.Unity (EntityLink) and DG.Tweening.
using UnityEngine;

namespace UnityEngine.UI {
    public class Text : Component { public string text; }
    public class Image : Component { public Sprite sprite; }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData { }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace Entitas.Unity {
    /// <summary>Keeps the entity (and its context) that a view's GameObject is linked to.</summary>
    public class EntityLink : MonoBehaviour {
        public IEntity entity { get; private set; }
        public IContext context { get; private set; }
        public void Link(IEntity entity, IContext context) { this.entity = entity; this.context = context; }
        public void Unlink() { entity = null; context = null; }
    }
}

namespace DG.Tweening { }
