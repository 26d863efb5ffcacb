// Stand-in for the engine's UI (UnityEngine.UI, UnityEngine.EventSystems, Canvas): the parts hold
// their state, and EngineHost.Click delivers a click as a left pointer press would.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Canvas : Behaviour { public int sortingOrder; }

    public static partial class EngineHost
    {
        /// <summary>点击激活的物体：按下处理器、可交互按钮的 onClick、开关（组内的开关只会打开）</summary>
        public static void Click(GameObject go)
        {
            if (!go || !go.activeInHierarchy) return;
            foreach (var h in go.comps.OfType<IPointerDownHandler>().ToList()) h.OnPointerDown(new PointerEventData(null));
            var b = go.GetComponent<Button>();
            if (b && b.enabled && b.interactable) b.onClick.Invoke();
            var t = go.GetComponent<Toggle>();
            if (t && t.enabled && t.interactable) t.isOn = t.group || !t.isOn;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour { }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }

    public class PointerEventData
    {
        public enum InputButton { Left, Right, Middle }
        public InputButton button;
        /// <summary>
        /// Keeps nothing of eventSystem, and button starts at Left, the enum's first value; Unity's
        /// PointerEventData records the event system it was made for.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { public Sprite sprite; public float fillAmount = 1; }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode;
        /// <summary>
        /// uiScaleMode has no effect here: scaleFactor keeps whatever is set, whereas Unity's
        /// CanvasScaler derives the scale from the screen size in ScaleWithScreenSize mode.
        /// </summary>
        public float scaleFactor = 1;
    }

    public class Selectable : UIBehaviour { public bool interactable = true; }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>value 限制在 minValue..maxValue 内，变化时触发 onValueChanged</summary>
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float m_Value, m_Min, m_Max = 1;
        public float minValue { get => m_Min; set { m_Min = value; Set(m_Value); } }
        public float maxValue { get => m_Max; set { m_Max = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }
        void Set(float v)
        {
            v = Math.Clamp(v, m_Min, Math.Max(m_Min, m_Max));
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    /// <summary>isOn 变化时触发 onValueChanged；打开组内的开关会关掉组里其余激活的开关</summary>
    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool m_IsOn;
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (value == m_IsOn) return;
                m_IsOn = value;
                if (value && group)
                    foreach (var t in FindObjectsOfType<Toggle>().Where(t => t != this && t.group == group)) t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour { }
}
