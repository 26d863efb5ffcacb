/*
 * Drives a button that fires on pointer press instead of on release. A left-button press on an
 * interactable, active object sets the Animator trigger "Pressed", then calls onClick 0.1 seconds
 * later so the animation can start first. The Animator is fetched in Start, so the button needs an
 * Animator component on the same GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MelriTro
{
    public class AnimatedButton : UIBehaviour, IPointerDownHandler
    {
        private Animator m_animator;


        protected override void Start()
        {
            base.Start();
            m_animator = GetComponent<Animator>();
        }

        public bool interactable = true;

        [Serializable]
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        //控件核心内容

        //重写按下鼠标的方法
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Right and middle presses are ignored.
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            if (!interactable)
            {
                return;
            }
            Press();
        }


        private void Press()
        {
            if (!IsActive())
            {
                return;
            }
            // Invoke finds the handler by its string name, so renaming InvokeOnClickAction
            // silently stops clicks from firing.
            m_animator.SetTrigger("Pressed");
            //延迟调用点击事件
            Invoke("InvokeOnClickAction", 0.1f);
        }

        /// <summary>
        /// 执行点击事件
        /// </summary>
        private void InvokeOnClickAction()
        {
            m_OnClick.Invoke();
        }
    }
}
