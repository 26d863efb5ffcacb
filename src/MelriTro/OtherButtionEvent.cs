/*
 * Holds UI button handlers. One copies a fixed address to the clipboard. Two send a Umeng event
 * when the child toggle is on, one for the real piano choice and one for the virtual piano choice.
 * One opens a popup with its pause flag cleared.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelriTro
{
    public class OtherButtionEvent : MonoBehaviour
    {
        /// <summary>
        /// 单音钢琴页面
        /// 关于我们里的复制文本按钮
        /// </summary>
        public void CopyHttpURL()
        {
            GUIUtility.systemCopyBuffer = "http://www.pianostudio.example/staff/";
        }

        public void selectRealPiano()
        {
            // Takes the first Toggle found on this object or its children. Turning the toggle off
            // sends nothing.
            bool isOn = this.GetComponentInChildren<Toggle>().isOn;
            if (isOn)
            {
                // 触发事件
                UmengManager.Event("single", "选择真实钢琴");
            }
        }
        public void selectVirtualPinao()
        {
            bool isOn = this.GetComponentInChildren<Toggle>().isOn;

            if (isOn)
            {
                // 触发事件
                UmengManager.Event("single", "选择虚拟钢琴");
            }
        }
        /// <summary>
        /// 设置没有暂停的弹出界面上的按钮
        /// </summary>
        public void OpenPopupSetPauseBool()
        {
            // The flag is set on the prefab before OpenPopup clones it, so the new popup starts
            // with it off.
            GetComponent<PopupOpener>().popupPrefab.GetComponent<Popup>().setIsPauseBool = false; // 为true时点击继续秒表状态
            GetComponent<PopupOpener>().OpenPopup();
        }
    }
}
