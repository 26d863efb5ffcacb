/*
 * Turns detected pitches into hits on the balloon notes under Paragraph1 and updates the on-screen
 * feedback for each hit. FixedUpdate takes the pitch from one of two places: the single HasPitch
 * string in mode 1, or the pitch list held by CommonParams in mode 2. It finds the first child of
 * Paragraph1 whose name matches and passes it to CheckValue. CheckValue plays a particle and a
 * sound, shows the note's name in the chosen format, destroys the note and raises RightNoteSingle.
 * It also advances the progress bar and stars, and records the last hit note for the drawing code.
 * The format index is shared by Start, the three changeBox handlers and CheckValue.
 */
using MelriTro.CacheData;
using MelriTro.Util;
using MelriTro.Manager;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using System.Text.RegularExpressions;
using MelriTro.Bean;
using MelriTro.DrawSymbol;

namespace MelriTro.Single
{
    /// <summary>
    /// 单机验证方法
    /// </summary>

    public class SingleCheckController : MonoBehaviour
    {
        /// <summary>
        /// Shared singletons. CheckValue reads and writes the run counters, the progress value and
        /// AddShow on _commonParamsST, while _commonParams holds the mode 2 pitch list.
        /// </summary>
        CommonParamsSingle _commonParamsST = CommonParamsSingle.GetInstance();
        CommonParams _commonParams = CommonParams.GetInstance();

        public GameObject scoreAmountText; //分数
        public GameObject progressBarColorAnimation; //进度条
        //进度条上的小星星
        public GameObject star1;
        public GameObject star2;
        public GameObject star3;

        //SolFa名称
        public GameObject solFaName;
        public Toggle solFaOption1;
        public Toggle solFaOption2;
        public Toggle solFaOption3;
        /// <summary>
        /// Index 0 to 2 into solFaNameList. Any other value leaves every toggle off in Start, and
        /// CheckValue's list lookup throws on it.
        /// </summary>
        int optionBoxIndex;

        /// <summary>
        /// Three maps from a bare step letter to the label CheckValue shows. Start adds them in
        /// order, so each list position matches optionBoxIndex.
        /// </summary>
        List<Dictionary<string, string>> solFaNameList = new List<Dictionary<string, string>>();
        // Use this for initialization
        void Start()
        {
            //1音名 2唱名 3简谱
            Dictionary<string, string> solFaNameListItem1 = new Dictionary<string, string>(){
                {"C", "C"},
                {"D", "D"},
                {"E", "E"},
                {"F", "F"},
                {"G", "G"},
                {"A", "A"},
                {"B", "B"}
            };
            solFaNameList.Add(solFaNameListItem1);

            Dictionary<string, string> solFaNameListItem2 = new Dictionary<string, string>(){
                {"C", "do"},
                {"D", "re"},
                {"E", "mi"},
                {"F", "fa"},
                {"G", "sol"},
                {"A", "la"},
                {"B", "ti"}
            };
            solFaNameList.Add(solFaNameListItem2);

            Dictionary<string, string> solFaNameListItem3 = new Dictionary<string, string>(){
                {"C", "1"},
                {"D", "2"},
                {"E", "3"},
                {"F", "4"},
                {"G", "5"},
                {"A", "6"},
                {"B", "7"}
            };
            solFaNameList.Add(solFaNameListItem3);

            // Restores the stored format. Only 0, 1 and 2 switch on a toggle; any other value
            // falls to default and stays out of the list's range.
            optionBoxIndex = CacheUserParameter.Instance.getSingleShowNoteType();
            switch (optionBoxIndex)
            {
                case 0:
                    solFaOption1.isOn = true;
                    break;
                case 1:
                    solFaOption2.isOn = true;
                    break;
                case 2:
                    solFaOption3.isOn = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 验证某项值 
        /// </summary>
        /// <param name="noteObject"></param>
        void CheckValue(GameObject noteObject)
        {
            // Either balloon child is expected; if neither exists bubble stays null and the
            // next line throws.
            Transform bubble = noteObject.transform.Find("HighBubbleST(Clone)");//获取红色气球
            if (bubble == null)
            {
                bubble = noteObject.transform.Find("LowBubbleST(Clone)");//获取蓝色气球
            }


            // Converts the balloon's world position into the local space of the note's parent.
            // That point is then used as a local position under Canvas, so the particle appears
            // 100 units above it.
            Vector3 particlePosition = noteObject.transform.parent.InverseTransformPoint(bubble.position);

            //刷小图标
            GameObject particle = Instantiate(Resources.Load("Prefabs/Destroy Particle System")) as GameObject;
            particle.transform.SetParent(GameObject.Find("Canvas").transform);
            particle.transform.localScale = new Vector3(1, 1, 1);
            particle.transform.localPosition = new Vector3(particlePosition.x, particlePosition.y + 100, particlePosition.z);
            particle.GetComponentInChildren<ParticleSystem>().Play();
            // The particle object removes itself after one second.
            Destroy(particle, 1);

            string valueName = "";
            //突出显示当前音符
            string noteName = noteObject.name.Split('*')[0];

            // The part of the name before the first '*' is the pitch, e.g. "F#4". A '#' gives "升 "
            // plus the label for "F", with the '#' and the octave digit stripped. A '$' gives "降 "
            // in the same way, and otherwise only the digits are stripped. A step letter outside C
            // to B throws KeyNotFoundException.
            if (noteName.IndexOf('#') > -1 || noteName.IndexOf('$') > -1)
            {
                if (noteName.IndexOf('#') > -1)
                {
                    valueName = "升 ";
                    valueName += solFaNameList[optionBoxIndex][Regex.Replace(noteName.Replace("#", ""), @"\d", "")];
                }
                else if (noteName.IndexOf('$') > -1)
                {
                    valueName = "降 ";
                    valueName += solFaNameList[optionBoxIndex][Regex.Replace(noteName.Replace("$", ""), @"\d", "")];
                }
            }
            else
            {
                //音符样式
                valueName = solFaNameList[optionBoxIndex][Regex.Replace(noteName, @"\d", "")];
            }
            solFaName.GetComponent<Text>().text = valueName;
            Animator solFaNameAnimator = solFaName.GetComponent<Animator>();
            // Restarting "New State" at time 0 and updating the Animator at once replays the name
            // animation, even when the same name is shown twice in a row.
            solFaNameAnimator.Play("New State", 0, 0f);
            solFaNameAnimator.Update(0f);

            GetComponent<AudioSource>().Play(); //播放打爆各项值的声音

            // Destroy takes effect at end of frame, so noteObject.name is still readable further down.
            Destroy(noteObject);
            //触发各项值被打爆事件

            EventManager.TriggerEvent(MelriTro.Manager.EventType.RightNoteSingle, null);


            //设置进度条增量
            if (_commonParamsST.RightNumber <= _commonParamsST.StarNumber1)
            {
                // Progress grows in three bands on top of the 0.12 start value set by initStart.
                // As RightNumber steps through 1, 2, 3 and so on, the first StarNumber1 hits share
                // 0.38, the hits up to StarNumber2 share 0.15, and those up to StarNumber3 share
                // another 0.15. This puts the bar at about 0.50, 0.65 and 0.80 at the three stars.
                // For example, StarNumber1 = 10 adds 0.038 per hit.
                _commonParamsST.Increase = (float)(_commonParamsST.Increase + 0.38 / _commonParamsST.StarNumber1);
            }

            if (_commonParamsST.RightNumber > _commonParamsST.StarNumber1 && _commonParamsST.RightNumber <= _commonParamsST.StarNumber2)
            {
                _commonParamsST.Increase = (float)(_commonParamsST.Increase + 0.15 / (_commonParamsST.StarNumber2 - _commonParamsST.StarNumber1));
            }

            if (_commonParamsST.RightNumber > _commonParamsST.StarNumber2)
            {
                // Hits past StarNumber3 also fall in this band, so the fill keeps rising beyond
                // 0.80 by the same step.
                _commonParamsST.Increase = (float)(_commonParamsST.Increase + 0.15 / (_commonParamsST.StarNumber3 - _commonParamsST.StarNumber2));
            }

            progressBarColorAnimation.GetComponent<Image>().fillAmount = _commonParamsST.Increase;

            //设置进度条上的三颗星星
            if (_commonParamsST.RightNumber == _commonParamsST.StarNumber1)
            {
                // A star changes only when RightNumber equals its threshold exactly, so each star
                // lights at most once per run. Clear turns all three grey again.
                star1.GetComponent<Animator>().SetBool("toYellow", true);
                star1.GetComponent<Animator>().SetBool("toGrey", false);
            }

            if (_commonParamsST.RightNumber == _commonParamsST.StarNumber2)
            {
                star2.GetComponent<Animator>().SetBool("toYellow", true);
                star2.GetComponent<Animator>().SetBool("toGrey", false);
            }

            if (_commonParamsST.RightNumber == _commonParamsST.StarNumber3)
            {
                star3.GetComponent<Animator>().SetBool("toYellow", true);
                star3.GetComponent<Animator>().SetBool("toGrey", false);
            }

            //记录最后打爆的音符
            if (_commonParamsST.AddShow > 0)
            {
                // AddShow counts drawn notes that have not been hit yet. Lowering it lets
                // SinglePlayController.FixedUpdate schedule a replacement note. DestroyNoteLast
                // keeps DrawMeasure from picking this pitch for the next note.
                _commonParamsST.DestroyNoteLast = noteObject.name;
                _commonParamsST.AddShow--;
            }
        }

        /// <summary>
        /// Seconds left before the mode 2 pitch list is emptied. FixedUpdate counts it down and
        /// resets it to 0.125.
        /// </summary>
        public float timer = 0.125f;

        void FixedUpdate()
        {
            if (CommonParamsSingle.GetInstance().SingleAudioSourceStatic == 1)
            {
                // Mode 1 carries one pitch string per press, e.g. "F#". Child names are compared
                // with their digits removed, so "F#4*..." becomes "F#*..." and matches in any
                // octave. The first matching child counts as a hit; if none matches,
                // ErrorNoteSingle is raised.
                if (_commonParamsST.HasPitch != null && !_commonParamsST.HasPitch.Equals(""))
                {
                    GameObject paragraph1 = GameObject.Find("Paragraph1");
                    if (!paragraph1)
                        return;
                    Transform paragraph1Trans = paragraph1.transform;
                    bool isRight = false;
                    for (var i = 0; i < paragraph1Trans.childCount; i++)
                    {
                        Transform t = paragraph1Trans.GetChild(i);
                        if (Regex.Replace(t.name, @"\d", "").IndexOf(_commonParamsST.HasPitch + "*") > -1)
                        {
                            CheckValue(t.gameObject);
                            isRight = true;
                            break;
                        }
                    }

                    if (!isRight)
                    {
                        EventManager.TriggerEvent(MelriTro.Manager.EventType.ErrorNoteSingle, null);
                    }

                    // Emptying HasPitch means each press is checked once, not on every fixed step.
                    _commonParamsST.HasPitch = "";
                }
            }
            else if (CommonParamsSingle.GetInstance().SingleAudioSourceStatic == 2)
            {
                GameObject paragraph1 = GameObject.Find("Paragraph1");
                if (!paragraph1)
                    return;
                Transform paragraph1Trans = paragraph1.transform;
                // Mode 2 tries every pitch in the shared list against the raw child names with
                // their digits kept. A pitch must therefore carry its octave, and any spaces in it
                // are ignored, e.g. "C 4" matches "C4*...".
                List<string> ns = _commonParams.GetHasPitch();
                // Iterating over a copy lets matched pitches be removed from the live list inside
                // the loop. The Contains check skips duplicates that an earlier RemoveAll has
                // already dropped.
                foreach (string s in ns.ToArray())
                {
                    if (s != null && ns.Contains(s))
                    {
                        for (var i = 0; i < paragraph1Trans.childCount; i++)
                        {
                            Transform t = paragraph1Trans.GetChild(i);

                            if (t.name.IndexOf(s.Replace(" ", "") + "*") > -1)
                            {
                                CheckValue(t.gameObject);
                                // A matched pitch leaves the list, so it is not matched again.
                                ns.RemoveAll(p => p == s);
                                break;
                            }
                        }
                    }
                }
            }
            // Inside FixedUpdate, Time.deltaTime is the fixed step. The pitch list is therefore
            // emptied about every 0.125 s in either mode, discarding pitches that matched no note.
            timer = timer - Time.deltaTime;
            if (timer <= 0)
            {
                _commonParams.GetHasPitch().Clear();
                timer = 0.125f;
            }
        }

        /// <summary>
        /// Each changeBox handler stores the format, switches CheckValue's labels and refreshes the
        /// keyboard text through KBInit7. The event is reported only when the matching toggle is
        /// on.
        /// </summary>
        public void changeBox1()
        {
            CacheUserParameter.Instance.setSingleShowNoteType(0);
            optionBoxIndex = 0;
            initKBObjectScript();
            if (GameObject.Find("Canvas/Top Bar/Option Box/Option1").GetComponent<Toggle>().isOn)
            {
                UmengManager.Event("single", "选择音名");
            }
        }

        public void changeBox2()
        {
            CacheUserParameter.Instance.setSingleShowNoteType(1);
            optionBoxIndex = 1;
            initKBObjectScript();
            if (GameObject.Find("Canvas/Top Bar/Option Box/Option2").GetComponent<Toggle>().isOn)
            {
                UmengManager.Event("single", "选择唱名");
            }
        }

        public void changeBox3()
        {
            CacheUserParameter.Instance.setSingleShowNoteType(2);
            optionBoxIndex = 2;
            initKBObjectScript();
            if (GameObject.Find("Canvas/Top Bar/Option Box/Option3").GetComponent<Toggle>().isOn)
            {
                UmengManager.Event("single", "选择简谱");
            }
        }

        private void initKBObjectScript()
        {
            GameObject.Find("Canvas/KBObject").GetComponent<KBInit7>().updateKBShowText();
        }
    }
}
