// Stand-in for UnityEngine.Events (runtime and persistent listeners), the editor's
// UnityEventTools that wire persistent listeners as the inspector does, UnityEngine.UI (Graphic,
// Image, Text, Button, Slider, ScrollRect, Canvas) and UnityEngine.EventSystems (EventSystem,
// EventTrigger). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityStub;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public enum UnityEventCallState { Off, EditorAndRuntime, RuntimeOnly }

    public abstract class UnityEventBase
    {
        [Serializable]
        internal sealed class PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
            public bool hasArgument;
            public UnityEventCallState state = UnityEventCallState.RuntimeOnly;
        }

        internal List<PersistentCall> persistent = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> runtime = new List<Delegate>();

        public void SetPersistentListenerState(int index, UnityEventCallState state) => persistent[index].state = state;
        public void RemoveAllListeners() => runtime.Clear();

        internal void AddPersistent(Delegate call, bool hasArgument, object argument)
        {
            if (!(call.Target is Object target))
                throw new ArgumentException("Could not register callback " + call.Method.Name + ": its target is not a UnityEngine.Object");
            persistent.Add(new PersistentCall { target = target, method = call.Method.Name, hasArgument = hasArgument, argument = argument });
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var p in persistent)
                copy.persistent.Add(new PersistentCall
                {
                    target = p.target != null && map.TryGetValue(p.target, out var t) ? t : p.target,
                    method = p.method, argument = p.argument, hasArgument = p.hasArgument, state = p.state
                });
            return copy;
        }

        protected void InvokeAll(object[] args)
        {
            foreach (var p in persistent.ToArray())
            {
                if (p.state == UnityEventCallState.Off || p.target == null) continue;
                var callArgs = p.hasArgument ? new[] { p.argument } : args;
                var m = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == p.method && x.GetParameters().Length == callArgs.Length)
                    ?? p.target.GetType().GetMethod(p.method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
                if (m == null) continue;
                Run(() => m.Invoke(p.target, m.GetParameters().Length == 0 ? null : callArgs));
            }
            foreach (var d in runtime.ToArray()) Run(() => d.DynamicInvoke(args));
        }

        static void Run(Action call)
        {
            try { call(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void Invoke() => InvokeAll(Array.Empty<object>());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }
}

namespace UnityEditor.Events
{
    /// <summary>The inspector's wiring: persistent listeners that Instantiate copies and remaps.</summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.AddPersistent(call, false, null);
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => unityEvent.AddPersistent(call, false, null);
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) => unityEvent.AddPersistent(call, false, null);
        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument) => unityEvent.AddPersistent(call, true, argument);
        public static void AddStringPersistentListener(UnityEventBase unityEvent, UnityAction<string> call, string argument) => unityEvent.AddPersistent(call, true, argument);
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class UIBehaviour : MonoBehaviour { }

    /// <summary>Always there: kept on a hidden object made on first use.</summary>
    public class EventSystem : UIBehaviour
    {
        static EventSystem instance;
        /// <summary>
        /// Unity's EventSystem.current is null while no event system exists, whereas this stub
        /// makes one on the first read.
        /// </summary>
        public static EventSystem current
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<EventSystem>();
                }
                return instance;
            }
        }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();

        internal void Fire(EventTriggerType type, BaseEventData data)
        {
            foreach (var e in triggers.ToArray()) if (e.eventID == type) e.callback.Invoke(data);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Canvas : Behaviour { }

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        float fill = 1f;
        /// <summary>Kept within 0..1.</summary>
        public float fillAmount { get => fill; set => fill = float.IsNaN(value) ? fill : Mathf.Clamp01(value); }
        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        /// <summary>
        /// These are plain fields in this stub, so changing them leaves value unclamped, unlike
        /// Unity's Slider, whose minValue and maxValue setters clamp the current value.
        /// </summary>
        public float minValue, maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();
        float current;
        public float value
        {
            get => current;
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public bool horizontal = true;
        public RectTransform content;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.LoadSceneAsync(Engine.SceneName(sceneBuildIndex));
    }
}
