using UnityEngine;
using UnityEngine.UI;

namespace MelriTro
{
    /// <summary>
    /// This is a simple class to open popups.
    /// It exists so that we can open popups using the Unity animation event system.
    /// </summary>
    public class PopupOpener : MonoBehaviour
    {
        public GameObject popupPrefab;

        public GameObject confirmPrefab;

        public System.Action<bool, string> callBack;

        protected Canvas m_canvas;

        /// <summary>
        /// An active root object named "Canvas" must exist, and Start must run before any Open
        /// call.
        /// </summary>
        protected void Start()
        {
            // Find the canvas object.
            m_canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        }

        // Create an instance of the prefab.
        public virtual void OpenPopup()
        {
            GameObject popup = Instantiate(popupPrefab);
            // Instantiate appends "(Clone)", so these checks match exact prefab names. Renaming a
            // prefab stops its analytics event.
            if (popup.name.Equals("SingleHelpPopup(Clone)"))
            {
                // 触发 单音-说明 弹出
                UmengManager.Event("single", "打开单音说明");
            }
            if (popup.name.Equals("SettingsSingleScenePopup(Clone)"))
            {
                // 触发 单音-设置 弹出
                UmengManager.Event("single", "打开单音设置");
            }
            if (popup.name.Equals("PausePopup(Clone)"))
            {
                // 触发 单音-暂停 弹出
                UmengManager.Event("single", "打开单音暂停");
            }
            
            popup.SetActive(true);
            // Set the popup's position and parent it correctly.
            popup.transform.localScale = Vector3.zero;
            // False keeps the prefab's local layout relative to the canvas instead of its world
            // position.
            popup.transform.SetParent(m_canvas.transform, false);
            // The prefab must carry a Popup component, and it receives this opener's callback.
            popup.GetComponent<Popup>().callBack = callBack;
            // Open the popup.
            popup.GetComponent<Popup>().Open();
        }
        
        /// <summary>
        /// This follows the same steps with confirmPrefab and sends no analytics event.
        /// </summary>
        public virtual void OpenComfirmPopup()
        {
            GameObject popup = Instantiate(confirmPrefab);
            popup.SetActive(true);
            // Set the popup's position and parent it correctly.
            popup.transform.localScale = Vector3.zero;
            popup.transform.SetParent(m_canvas.transform, false);
            popup.GetComponent<Popup>().callBack = callBack;
            // Open the popup.
            popup.GetComponent<Popup>().Open();
        }

    }
}
