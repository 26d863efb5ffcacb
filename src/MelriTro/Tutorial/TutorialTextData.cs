/*
 * Finds tutorial entries by tid in the JSON array of the TutorialText resource. LitJson parses the
 * array on the first lookup, and the list is kept for later lookups.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace MelriTro.Tutorial
{
    /// <summary>
    /// 教程文字表，读取 Resources/TutorialText.json
    /// </summary>
    [AutoSingleton(true)]
    public class TutorialTextData : MonoSingleton<TutorialTextData>
    {
        private List<TutorialInfoBean> infoList;

        // 找不到返回null
        public TutorialInfoBean GetTutorialInfoById(int tid)
        {
            if (infoList == null)
            {
                infoList = JsonMapper.ToObject<List<TutorialInfoBean>>(Resources.Load<TextAsset>("TutorialText").text);
            }
            // Find returns the first match, so if two entries share a tid, only the earlier one
            // can be reached.
            return infoList.Find(bean => bean.tid == tid);
        }
    }
}
