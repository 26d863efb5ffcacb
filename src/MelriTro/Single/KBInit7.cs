/*
 * Labels the on-screen piano keys, on Start and whenever updateKBShowText is called again. It
 * picks a row of names by the cached display type. It then finds each white and black key as a
 * child named after that key and writes the name into that child's Text.
 */
using MelriTro.CacheData;
using UnityEngine;
using UnityEngine.UI;

namespace MelriTro.Single
{
    /// <summary>
    /// 键盘(KBObject)：子物体按琴键名命名，琴键的子Text按显示方式写上名称
    /// </summary>
    public class KBInit7 : MonoBehaviour
    {
        //0音名 1唱名 2简谱
        private string[][] showNames = {
            new string[] { "C", "D", "E", "F", "G", "A", "B" },
            new string[] { "do", "re", "mi", "fa", "sol", "la", "ti" },
            new string[] { "1", "2", "3", "4", "5", "6", "7" }
        };

        void Start()
        {
            updateKBShowText();
        }

        public void updateKBShowText()
        {
            CommonParamsSingle commonParamsST = CommonParamsSingle.GetInstance();
            // The cached type must be 0, 1 or 2; any other value throws IndexOutOfRangeException.
            string[] names = showNames[CacheUserParameter.Instance.getSingleShowNoteType()];
            // Every key child must exist, or Find gives null and the text assignment throws. A
            // black key such as F# takes the entry for F, so with type 1 it shows #fa.
            foreach (string[] keys in new string[][] { commonParamsST.WhiteKBNames, commonParamsST.BlackKBNames })
            {
                foreach (string key in keys)
                {
                    //黑键为升号加白键名，如 #C、#do、#1
                    transform.Find(key).GetComponentInChildren<Text>().text = (key.Length > 1 ? "#" : "") + names[System.Array.IndexOf(commonParamsST.WhiteKBNames, key.Substring(0, 1))];
                }
            }
        }
    }
}
