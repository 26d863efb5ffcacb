/*
 * Sets a popup to full scale on Open and destroys it on Close. Close also clears the shared pause
 * flag unless setIsPauseBool is false. The yes button passes true and an empty string to callBack,
 * if one is set, before closing.
 */
using MelriTro.Single;
using UnityEngine;

namespace MelriTro
{
    /// <summary>
    /// 弹出框：打开时缩放到原大小，关闭时销毁
    /// </summary>
    public class Popup : MonoBehaviour
    {
        public System.Action<bool, string> callBack;

        public bool setIsPauseBool = true; // 为true时关闭后继续秒表状态

        public void Open()
        {
            transform.localScale = new Vector3(1, 1, 1);
        }

        public void Close()
        {
            if (setIsPauseBool)
            {
                CommonParamsSingle.GetInstance().IsPause = false;
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// 确定按钮：回调后关闭
        /// </summary>
        public void yesCloseCallBack()
        {
            if (callBack != null)
            {
                callBack(true, "");
            }
            Close();
        }
    }
}
