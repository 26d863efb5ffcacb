/*
 * Holds one tutorial step: where its dialog, avatar and finger point, which target to highlight,
 * how to mask and when to show it, and which step follows through nextID. The id constructor looks
 * up the step in the TutorialTextData singleton and copies its values onto this new object.
 */
using UnityEngine;
using MelriTro.Tutorial;

namespace MelriTro
{
    public class TutorialInfoBean
    {
        // 教程ID
        public int tid;
        // 平台ID
        public int platform;
        // 是否显示背景
        public bool isShowBG;
        // 教程文字
        public string text;
        // 教程方向：0上，1下，2左，3右
        public int dialogDir;
        // 教程分身方向
        public int avatarDir;
        // 教程箭头方向
        public int fingerDir;
        // 教程目标
        public string targetName;
        public int targetPosX;
        public int targetPosY;
        // 显示类型：0立即，1事件
        public int showType;
        // 遮罩类型：0radio，1rect，2none
        public int maskType;
        // 事件
        public string startEvent;
        // 可点击区域
        public int clickSize;
        // 点击事件
        public string clickEvent;
        // 下一个ID
        public int nextID;
        public string remark;

        /// <summary>
        /// Every field keeps its default value.
        /// </summary>
        public TutorialInfoBean() { }
        public TutorialInfoBean(int tid, RectTransform trans)
        {
            // The RectTransform argument is not read here.
            TutorialInfoBean bean = MonoSingleton<TutorialTextData>.Instance.GetTutorialInfoById(tid);
            SetBean(bean);
        }

        /// <summary>
        /// All 17 declared fields are copied. A new field must be added here too, or beans built by
        /// id leave it at its default.
        /// </summary>
        void SetBean(TutorialInfoBean bean)
        {
            // If the id is not found, every field keeps its default (tid 0, strings null). The
            // error goes through MelriTro.Debug, which prints nothing.
            if (bean != null)
            {
                tid = bean.tid;
                platform = bean.platform;
                isShowBG = bean.isShowBG;
                text = bean.text;
                dialogDir = bean.dialogDir;
                avatarDir = bean.avatarDir;
                fingerDir = bean.fingerDir;
                targetName = bean.targetName;
                targetPosX = bean.targetPosX;
                targetPosY = bean.targetPosY;
                clickSize = bean.clickSize;
                clickEvent = bean.clickEvent;
                showType = bean.showType;
                maskType = bean.maskType;
                startEvent = bean.startEvent;
                nextID = bean.nextID;
                remark = bean.remark;
            }
            else { Debug.LogError("TutorialInfoBean为空"); }
        }
    }
}
