// Stand-in for Unity's UI and event system: the controls hold their values (nothing is drawn); a Button's
// onClick or an InputField's onValueChanged holds its persistent call "Type.Method", which the player fires.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        /// <summary>
        /// Does nothing here; Unity resizes the RectTransform to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors;
        /// <summary>
        /// A plain string, not a UnityEvent, so code cannot add listeners as with Unity's onClick.
        /// </summary>
        public string onClick;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
        public string onValueChanged;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition;
    }

    static class PersistentCall
    {
        /// <summary>Calls "Type.Method" on the nearest component of that type on the control's object or up its parents.</summary>
        internal static void Fire(string call, Component control, string text)
        {
            if (string.IsNullOrEmpty(call))
                return;
            string[] parts = call.Split('.');
            for (Transform t = control.transform; t != null; t = t.parent)
            {
                Component target = t.gameObject.mComponents.FirstOrDefault(c => c.GetType().Name == parts[0]);
                if (target == null)
                    continue;
                MethodInfo method = target.GetType().GetMethod(parts[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                object[] args = method.GetParameters().Select(p => p.ParameterType == typeof(string) ? text : (object)control).ToArray();
                method.Invoke(target, args);
                return;
            }
            Debug.LogError("no receiver for " + call);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Camera pressEventCamera;
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }

    public interface IDragHandler { void OnDrag(PointerEventData eventData); }

    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// Just subtracts the rect's world position, ignoring camera, rotation and scale, and
        /// always returns true; Unity projects through the camera and can return false.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
