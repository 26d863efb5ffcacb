/*
 * Shows a toast. setToastText fills the Text, and Start schedules the object's destruction
 * showTime seconds later, so changing showTime after Start has no effect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelriTro.Tutorial
{
    /// <summary>
    /// 提示气泡：显示文字，showTime秒后自行销毁
    /// </summary>
    public class MessageToastController : MonoBehaviour
    {
        public Text toastText;

        public GameObject toastArrow; //指向箭头

        public float showTime = 5f;

        void Start()
        {
            Destroy(gameObject, showTime);
        }

        public void setToastText(string text)
        {
            toastText.text = text;
        }
    }
}
