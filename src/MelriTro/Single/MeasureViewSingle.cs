/*
 * Draws one falling note. OnDrawHigh puts a treble or bass bubble prefab under the note object,
 * then puts a note head, an optional accidental and any ledger lines under the bubble, all offset
 * by the note's shift. The head and line prefabs come from the shared CommonParams, so they must
 * be set there before drawing; the constructor keeps only the note object.
 */
using MelriTro.DrawSymbol;
using MelriTro.Util;
using UnityEngine;
using UnityEngine.UI;

namespace MelriTro.Single
{
    /// <summary>
    /// 在下落的音符对象下画气球、符头、变音记号和加线
    /// </summary>
    public class MeasureViewSingle
    {
        private GameObject _noteObject;
        CommonParams _commonParams = CommonParams.GetInstance();
        ParamsGetter _paramsGetter = ParamsGetter.GetInstance();

        public MeasureViewSingle(Measure measure, GameObject noteObject, string clef0, string clef1)
        {
            _noteObject = noteObject;
        }

        /// <summary>
        /// isHigh为true画在上方谱表（红色气球），否则下方谱表（蓝色气球）；音符按shift上下移动
        /// </summary>
        public void OnDrawHigh(Symbol symbol, string suffix, bool isHigh)
        {
            Note note = (Note)symbol;
            // 气球放在音符碰撞体的中心
            GameObject bubble = AddChild(Resources.Load(isHigh ? "Prefabs/HighBubbleST" : "Prefabs/LowBubbleST"), _noteObject, 50, 242);
            // shift counts 10 units per staff step from the staff's middle line, as XmlFacade sets
            // it, so E4 on the upper staff is -40.
            int shift = note.GetShift();
            GameObject head = AddChild(_commonParams.GetPrefabSymbol(), bubble, 0, shift);
            head.name = "Note" + suffix;
            if (!note.GetUpOrDown())
            {
                // 符干朝下：符头转180度
                head.transform.localScale = new Vector3(-1, -1, 1);
            }
            if (!note.GetAccidental().Equals(""))
            {
                // The accidental goes 40 units left of the head; any non-empty value other than
                // sharp shows a flat sign.
                AddChild(_commonParams.GetPrefabSymbol(), bubble, -40, shift).GetComponent<Text>().text = note.GetAccidental().Equals("sharp") ? "♯" : "♭";
            }
            // 五线谱外每两个音级一条加线，中线上下第6级起
            int diff = _paramsGetter.GetPitchPositionDiff();
            // Lines start 60 units from the middle line and repeat every 20 units, on the side of
            // the note. Shift 70 gives one line at 60; shift -80 gives lines at -60 and -80;
            // shifts within ±50 get none.
            for (int s = 6 * diff; s <= shift || s <= -shift; s += 2 * diff)
            {
                AddChild(_commonParams.GetPrefabLine(), bubble, 0, shift > 0 ? s : -s);
            }
        }

        private GameObject AddChild(Object prefab, GameObject parent, float x, float y)
        {
            // The prefab must be a GameObject; otherwise the as-cast gives null and SetParent
            // throws.
            GameObject go = Object.Instantiate(prefab) as GameObject;
            go.transform.SetParent(parent.transform);
            // SetParent keeps world scale, so local scale is reset to 1 here, or a scaled parent
            // would shrink or stretch the child.
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }
    }
}
