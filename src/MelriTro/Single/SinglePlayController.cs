/*
 * Runs a single-player level. StartButton shows one-off hints, resets the run and loads the demo
 * score, and the DrawScore override keeps a note and a rest from the first measure as templates.
 * FixedUpdate then counts down whole seconds and shows a key hint in keyboard mode. When time runs
 * out it saves and submits the result; otherwise it keeps up to maxAddShow notes on screen by
 * scheduling DrawMeasure. DrawMeasure picks a weighted random pitch other than the last one hit,
 * places it on the upper or lower staff and redraws the view. The left and right buttons change
 * the level and restart.
 */
using MelriTro.CacheData;
using MelriTro.Util;
using UnityEngine;
using UnityEngine.UI;
using MelriTro.Http;
using MelriTro.Bean;
using MelriTro.DrawSymbol;

namespace MelriTro.Single
{
    public class SinglePlayController : SingleController
    {
        [Header("按键提示区")]
        [SerializeField]
        private float toastExpiredTime = 5f;    //游戏开始了多少秒后再提醒按键，防止和其他提示信息冲突
        private int toastNumber = 3; //出现多少次错误按键后再进行按键提示，防止和其他提示信息冲突
        private string toastNoteValue = ""; //需要提示的音符

        /// <summary>
        /// Templates taken in DrawScore; FixedUpdate does nothing until both exist. DrawMeasure
        /// deep copies the note template each time but places the rest template itself.
        /// </summary>
        protected Rest restDeepCopy;
        protected Note halfDeepCopy;

        public GameObject historyHighestStars; //历史最高星星

        /// <summary>
        /// 传谱组件StartButton事件
        /// </summary>
        public void StartButton()
        {
            historyHighestStars.GetComponent<HistoryStarsController>().setHistoryStarsInvoke();

            //添加弹出提示
            if (CacheDataOther.Instance.getRealPianoToast() == 0 && CacheUserParameter.Instance.getSingleCurrentLevel() >= 2)
            {
                // The real-piano hint appears only from level 2 on and only while its stored flag
                // is 0; setting the flag stops it from showing again.
                GameObject item = Instantiate(Resources.Load("Prefabs/KidSkin/MessageToast")) as GameObject;
                item.GetComponent<MelriTro.Tutorial.MessageToastController>().setToastText("【真钢琴】练习,点这里设置哦！");
                RectTransform rt = item.GetComponent<RectTransform>();
                item.transform.SetParent(transform);
                rt.localPosition = new Vector3(-550, 350, 0);
                rt.anchorMax = new Vector2(1, 0);
                rt.anchorMin = new Vector2(1, 0);
                rt.localScale = new Vector3(1, 1, 1);
                CacheDataOther.Instance.setRealPianoToast(1);
            }

            if (CacheDataOther.Instance.getRealPianoExerciseToast() == 0 && CommonParamsSingle.GetInstance().SingleAudioSourceStatic == 2)
            {
                // The exercise hint appears once, only in mode 2, half a second later. It quotes
                // toastNoteValue as it stands when the hint runs.
                Invoke("RealPianoExerciseToast", 0.5f);
                CacheDataOther.Instance.setRealPianoExerciseToast(1);
            }

            initStart();
            StartCoroutine(xmlRead("/STDemo.xml"));
            _commonParamsST.NoteBegin = Time.time;    //首次打击声音开始时间
            _commonParamsST.ErrorComboNumber = 0; //打击木琴错误次数
        }

        private void RealPianoExerciseToast()
        {
            GameObject item = Instantiate(Resources.Load("Prefabs/KidSkin/MessageToast")) as GameObject;

            item.GetComponent<MelriTro.Tutorial.MessageToastController>().toastArrow.SetActive(false);
            item.GetComponent<MelriTro.Tutorial.MessageToastController>().setToastText("现在你可以在真钢琴或电钢琴中找到'" + toastNoteValue + "'对应的琴键并按下，汽球音符就会自动打爆哦。");
            RectTransform rt = item.GetComponent<RectTransform>();
            rt.SetParent(transform);
            rt.sizeDelta = new Vector2(640, 260);
            rt.localScale = new Vector3(1, 1, 1);
            rt.localPosition = new Vector3(120, 100, 0);
        }

        /// <summary>
        /// 绘制谱面
        /// </summary>
        public override void DrawScore()
        {
            base.DrawScore();
            // Treats [0][0][0] as a Note on the upper staff and [0][1][0] as a Rest on the lower
            // staff. A score laid out differently makes these casts throw.
            halfDeepCopy = (Note)scoreList[0].GetMeasureSymbolList()[0][0][0].Clone();
            restDeepCopy = (Rest)scoreList[0].GetMeasureSymbolList()[0][1][0].Clone();
        }

        public void CloseKBToast()
        {
            // Resets the hint: stops the camera shake and sets ToastShakeTimes to 3. It restores
            // the normal sprite of every white key, and of each black key whose index is within
            // BlackKBNames. IsShowKBToast ends false, so ShowKBToast can highlight a key again.
            GameObject.Find("Main Camera").GetComponent<MelriTro.Public.ShakeCamera>().enabled = false;
            _commonParamsST.ToastShakeTimes = 3;

            Debug.Log("重置所有钢琴黑白按键初始状态");
            for (int i = 0; i < _commonParamsST.WhiteKBNames.Length; i++)
            {
                GameObject.Find("Canvas/KBObject/" + _commonParamsST.WhiteKBNames[i]).GetComponent<Image>().sprite = (Sprite)Resources.Load("Image/keyboard-white1@2x", typeof(Sprite));

                if (i < _commonParamsST.BlackKBNames.Length)
                {
                    GameObject.Find("Canvas/KBObject/" + _commonParamsST.BlackKBNames[i]).GetComponent<Image>().sprite = (Sprite)Resources.Load("Image/keyboard-black1@2x", typeof(Sprite));
                    _commonParamsST.IsShowKBToast = true;
                }
            }
            _commonParamsST.IsShowKBToast = false;
        }

        /// <summary>
        /// 给出正确的按键提示
        /// </summary>
        /// <returns></returns>
        private bool ShowKBToast()
        {
            GameObject.Find("Main Camera").GetComponent<MelriTro.Public.ShakeCamera>().enabled = true;

            // Only one highlight per note. Once IsShowKBToast is set, further calls only keep the
            // camera shaking.
            if (!_commonParamsST.IsShowKBToast)
            {
                Debug.Log("提醒开始");
                // The '*' parts of the tagged note's name are scanned in order. The first part
                // without '#' or '$' wins, a '#' part is kept only if no plain part follows it,
                // and '$' parts are skipped. For example, "C#4*D$4" gives "C#4", which becomes
                // "C#" once its digits are stripped, lighting the black key "Canvas/KBObject/C#".
                string[] valueSp = GameObject.FindGameObjectWithTag("PlayNoteSingeOne").name.Split('*');
                string value = "";
                foreach (string v in valueSp)
                {
                    if (!v.Equals(""))
                    {

                        if (v.IndexOf("#") == -1 && v.IndexOf("$") == -1)
                        {
                            value = v;
                            break;
                        }
                        else
                        {
                            if (v.IndexOf("$") == -1)
                            {
                                value = v;
                            }
                        }
                    }
                }

                if (!value.Equals(""))
                {
                    value = System.Text.RegularExpressions.Regex.Replace(value, @"\d", "");

                    Image image = GameObject.Find("Canvas/KBObject/" + value).GetComponent<Image>();
                    if (value.IndexOf("#") > -1)
                    {
                        image.sprite = (Sprite)Resources.Load("Image/keyboard-black3@2x", typeof(Sprite));
                    }
                    else
                    {
                        image.sprite = (Sprite)Resources.Load("Image/keyboard-white3@2x", typeof(Sprite));
                    }

                    _commonParamsST.IsShowKBToast = true;
                }

            }
            // Returns false on every path.
            return false;
        }

        void FixedUpdate()
        {
            if (_commonParamsST.IsPause)
            {
                return;
            }

            if (scoreList == null || halfDeepCopy == null || restDeepCopy == null)
            {
                return;
            }

            // Once per second of fixed time the clock drops by one. In mode 1 a key hint also
            // shows after 3 wrong presses, or 5 s after NoteBegin.
            countDownTimer -= Time.deltaTime;
            if (countDownTimer <= 0)
            {
                countDown--;
                timeAmountText.GetComponent<Text>().text = countDown.ToString();
                countDownTimer = 1f;

                if (CommonParamsSingle.GetInstance().SingleAudioSourceStatic == 1)
                {
                    if (_commonParamsST.ErrorComboNumber >= toastNumber || Time.time >= _commonParamsST.NoteBegin + toastExpiredTime)
                    {
                        ShowKBToast();
                    }
                }

                //关卡结束
                if (countDown <= 0)
                {
                    // At 0 the result is built from the run counters. Earning one star
                    // (RightNumber reaching StarNumber1) raises the max level to current + 1, but
                    // only when the current level is the highest one unlocked.
                    SingleBean singleBean = new SingleBean();
                    singleBean.MemberId = CacheDataUser.Instance.getId();
                    singleBean.PlayType = CommonParamsSingle.GetInstance().SingleAudioSourceStatic;  //游戏类型
                    singleBean.Level = CacheUserParameter.Instance.getSingleCurrentLevel().ToString();
                    singleBean.Score = _commonParamsST.LevelFinalScore.ToString();
                    singleBean.Combo = _commonParamsST.ComboNumber;
                    singleBean.RightNote = _commonParamsST.RightNumber;
                    singleBean.ErrorNote = _commonParamsST.ErrorNumber;
                    singleBean.PlayDate = System.DateTime.Now;
                    // 得到一颗星就解锁下一关
                    if (_commonParamsST.RightNumber >= _commonParamsST.StarNumber1 && CacheUserParameter.Instance.getSingleMaxLevel() <= CacheUserParameter.Instance.getSingleCurrentLevel())
                    {
                        CacheUserParameter.Instance.setSingleMaxLevel(CacheUserParameter.Instance.getSingleCurrentLevel() + 1);
                    }

                    SingleHttp singleHandler = new SingleHttp();
                    // Guests post through addSingleNoSign, and their result is always queued
                    // locally as well. A logged-in result is queued only when the callback reports
                    // failure.
                    if (!CacheDataUser.Instance.isLogin())
                    {
                        singleHandler.addSingleNoSign(singleBean, null);
                        CacheDataSingle.Instance.addNotSubmitList(singleBean);
                    }
                    else
                    {
                        singleHandler.add(singleBean, delegate (bool status, string message) {
                            if (!status)
                            {
                                CacheDataSingle.Instance.addNotSubmitList(singleBean);
                            }
                        });
                    }

                    GetComponent<PopupOpener>().OpenPopup();
                    removeParagraph();
                    // Pausing stops the countdown. Paragraph1 is being destroyed, so a DrawMeasure
                    // that is still pending returns early.
                    _commonParamsST.IsPause = true;
                }
            }

            // AddShow rises when a note is scheduled, so each fixed step schedules at most one
            // DrawMeasure and the count stays within maxAddShow. CheckValue lowers AddShow on a
            // hit, which frees a slot. For example, maxAddShow 3 schedules three notes over the
            // first three steps.
            if (_commonParamsST.AddShow < maxAddShow)
            {
                if (CommonParamsSingle.GetInstance().SingleAudioSourceStatic == 1)
                {
                    // In mode 1 the key hint is reset before the next note.
                    CloseKBToast();
                }

                _commonParamsST.AddShow++;
                Invoke("DrawMeasure", 0.3f);
                _commonParamsST.NoteBegin = Time.time;    //首次打击声音开始时间
                _commonParamsST.ErrorComboNumber = 0; //打击木琴错误次数
            }
        }

        /// <summary>
        /// 绘制谱面中的一小节
        /// </summary>
        private void DrawMeasure()
        {
            if (GameObject.Find("Paragraph1") == null)
            {
                return;
            }

            //记载当前关卡的各项音符的权重
            int[] freeStepWeight = (int[])_commonParamsST.freeStepWeight.Clone();

            // From level 2 on, every '*' part of the last hit note's name that appears in freeStep
            // gets weight 0, so that pitch cannot be drawn twice in a row. Only this draw's copy
            // of the weights is changed.
            if (CacheUserParameter.Instance.getSingleCurrentLevel() != 1)
            {
                if (!_commonParamsST.DestroyNoteLast.Equals(""))
                {
                    //不能连续出现相同的音符
                    string[] destroyLastSpArray = _commonParamsST.DestroyNoteLast.Split('*');
                    foreach (string s in destroyLastSpArray)
                    {
                        int index = System.Array.IndexOf(_commonParamsST.freeStep, s);
                        if (index > -1)
                        {
                            freeStepWeight[index] = 0;
                        }
                    }
                }
            }

            int noteIndex = RandomScript.RandomByWeight(freeStepWeight);
            // -1 (for example, when every weight is zero) draws nothing this time.
            if (noteIndex == -1)
            {
                return;
            }

            // freeStep entries read as a step letter, an optional '#' or '$', then an octave
            // digit. "F#4", for example, gives octave "4", step "F" and a sharp accidental.
            string value = _commonParamsST.freeStep[noteIndex];

            toastNoteValue = value;

            Measure measure = scoreList[0];
            Note halfNote = (Note)TransExpV2.DeepCopy(halfDeepCopy);
            halfNote.SetOctave(value.Substring(value.Length - 1, 1));
            halfNote.SetStep(value.Substring(0, 1));
            if (value.IndexOf('#') > -1)
            {
                halfNote.SetAccidental("sharp");
            }
            else if (value.IndexOf('$') > -1)
            {
                halfNote.SetAccidental("flat");
            }

            //归一化copy的对象
            if (int.Parse(value.Substring(value.Length - 1, 1)) <= 3)
            {
                measure.GetMeasureSymbolList()[0][0][0] = restDeepCopy;
                halfNote = SetShift(halfNote, "D", "3");
                //归类到下面谱子并添加以下谱子变化，由于值是正负取反所以要反向
                halfNote.SetUpOrDown(halfNote.GetShift() < 0);
                measure.GetMeasureSymbolList()[0][1][0] = halfNote;
            }
            else
            {
                halfNote = SetShift(halfNote, "B", "4");
                //归类到下面谱子并添加以下谱子变化，由于值是正负取反所以要反向
                halfNote.SetUpOrDown(halfNote.GetShift() < 0);
                measure.GetMeasureSymbolList()[0][0][0] = halfNote;
                measure.GetMeasureSymbolList()[0][1][0] = restDeepCopy;
            }


            // The shared list now holds only this one measure, which OnDrawMeasure draws onto the
            // staff.
            scoreList.Clear();
            scoreList.Add(measure);
            scoreNoteView.OnDrawMeasure(scoreList); //音符连续绘制
        }

        /// <summary>
        /// 设置图标展示的位置以及符干朝向
        /// </summary>
        /// <param name="note"></param>
        /// <param name="_standardStep"></param>
        /// <param name="_standardOctave"></param>
        /// <returns></returns>
        private Note SetShift(Note note, string _standardStep, string _standardOctave)
        {
            // The shift is (pitch of note − pitch of reference) × GetPitchPositionDiff(). For
            // example, F4 (25) against B4 (28) gives −3 × the gap. Accidentals do not change the
            // shift.
            int shift = -(GetDigitizedPitch(_standardStep, _standardOctave) - GetDigitizedPitch(note.GetStep(), note.GetOctave())) * _paramsGetter.GetPitchPositionDiff();
            note.SetShift(shift);

            return note;
        }

        /// <summary>
        /// 获取当前音符
        /// </summary>
        /// <param name="step"></param>
        /// <param name="octave"></param>
        /// <returns></returns>
        private int GetDigitizedPitch(string step, string octave)
        {
            // Counts diatonic steps from C1 as 1: C = 1 to B = 7, plus 7 for each octave above 1,
            // so C4 is 1 + 3 × 7 = 22. An unknown step counts as C, and a non-numeric octave makes
            // int.Parse throw.
            int digitizedPitch = 1;

            switch (step)
            {
                case "C":
                    digitizedPitch = 1;
                    break;
                case "D":
                    digitizedPitch = 2;
                    break;
                case "E":
                    digitizedPitch = 3;
                    break;
                case "F":
                    digitizedPitch = 4;
                    break;
                case "G":
                    digitizedPitch = 5;
                    break;
                case "A":
                    digitizedPitch = 6;
                    break;
                case "B":
                    digitizedPitch = 7;
                    break;
                default:
                    break;
            }

            return digitizedPitch + (int.Parse(octave) - 1) * 7;
        }

        public void leftButton()
        {
            // Level 1 is the floor. Otherwise the level steps down by one and StartButton restarts
            // the run.
            if (CacheUserParameter.Instance.getSingleCurrentLevel() == 1)
            {
                return;
            }

            CacheUserParameter.Instance.setSingleCurrentLevel(CacheUserParameter.Instance.getSingleCurrentLevel() - 1);
            StartButton();
        }

        public void rightButton()
        {
            //已经打到最大关卡了
            if (CacheUserParameter.Instance.getSingleMaxLevel() <= CacheUserParameter.Instance.getSingleCurrentLevel())
            {
                return;
            }

            // Moving up is allowed only below the highest unlocked level, which FixedUpdate raises
            // when a level earns its first star.
            CacheUserParameter.Instance.setSingleCurrentLevel(CacheUserParameter.Instance.getSingleCurrentLevel() + 1);
            StartButton();
        }
    }
}
