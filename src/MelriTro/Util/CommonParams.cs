/*
 * Shares score-drawing state through one lazily created instance. That state is the MusicXML text
 * XmlFacade parses, the note-head and ledger-line prefabs MeasureViewSingle clones, and a list of
 * pitch names. The prefab getters return whatever was last set, which is null until the setters
 * run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriTro.Util
{
    /// <summary>
    /// 谱面共享参数（单例）
    /// </summary>
    public class CommonParams
    {
        private static CommonParams instance;

        public string xmlText; //当前谱面的MusicXML

        private GameObject prefabSymbol; //符头
        private GameObject prefabLine; //加线
        private List<string> hasPitch = new List<string>(); //真钢琴模式听到的音名

        public static CommonParams GetInstance()
        {
            if (instance == null)
            {
                instance = new CommonParams();
            }
            return instance;
        }

        public void SetPrefabSymbol(GameObject prefabSymbol)
        {
            this.prefabSymbol = prefabSymbol;
        }

        public GameObject GetPrefabSymbol()
        {
            return prefabSymbol;
        }

        public void SetPrefabLine(GameObject prefabLine)
        {
            this.prefabLine = prefabLine;
        }

        public GameObject GetPrefabLine()
        {
            return prefabLine;
        }

        /// <summary>
        /// Returns the live list, so a caller that adds to it or clears it changes it for every
        /// other caller.
        /// </summary>
        public List<string> GetHasPitch()
        {
            return hasPitch;
        }
    }
}
