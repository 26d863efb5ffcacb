/*
 * Base controller for the single-player level screen, holding the setup and run reset shared with
 * its subclass. Start reads the stored input mode, loads the symbol prefabs and shows or hides the
 * keyboard. initStart resets the counters for a new run. xmlRead loads a score file from streaming
 * assets and calls DrawScore, which builds the staff view and then calls Clear. Clear resets the
 * stars, note weights, note cap and countdown, then unpauses. From there the subclass drives play
 * through the protected fields.
 */
using MelriTro.CacheData;
using MelriTro.Util;
using MelriTro.Manager;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using MelriTro.DrawSymbol;
using UnityEngine.Networking;


namespace MelriTro.Single
{
    /// <summary>
    /// 单机模式通用父类
    /// </summary>
    public class SingleController : MonoBehaviour
    {
        protected CommonParams _commonParams = CommonParams.GetInstance();
        protected ParamsGetter _paramsGetter = ParamsGetter.GetInstance();
        protected CommonParamsSingle _commonParamsST = CommonParamsSingle.GetInstance();

        public GameObject progressBarColorAnimation;   //进度条
        public Text movesAmountText;  //显示步数
        public GameObject playButton; //开始游戏按钮
        //进度条上的小星星
        public GameObject star1;
        public GameObject star2;
        public GameObject star3;

        public GameObject KBObject; //键盘

        protected ScoreViewSingle scoreNoteView;
        public Text timeAmountText; //显示时间
        /// <summary>
        /// Generated measures. The subclass reuses the first measure as the slot for each new note.
        /// </summary>
        protected List<Measure> scoreList;
        protected GameObject parentObject;
        /// <summary>
        /// Screen width followed by height, passed to ScoreViewSingle.
        /// </summary>
        protected List<float> screenSize;
        /// <summary>
        /// Whole seconds left in the run, set from LevelPlayTime in Clear.
        /// </summary>
        protected int countDown;
        /// <summary>
        /// Most notes that may wait on screen at once, set in Clear.
        /// </summary>
        protected int maxAddShow;

        protected float countDownTimer = 1f;   //倒计时减法

        private void Awake()
        {
            // On iPads the canvas switches to constant pixel size at 0.7 scale, and the two arrow
            // buttons are moved to fixed positions. Other devices keep the scaler as configured.
            if (SystemInfo.deviceName.ToLower().Trim().IndexOf("ipad") > -1)
            {
                CanvasScaler cs = GetComponent<CanvasScaler>();
                cs.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
                cs.scaleFactor = 0.7f;

                GameObject go = GameObject.Find("Canvas/Top Bar/Arrow Right Button");
                if (go != null)
                {
                    go.GetComponent<RectTransform>().localPosition = new Vector3(700, -140, 0);
                }

                go = GameObject.Find("Canvas/Top Bar/Arrow Left Button");
                if (go != null)
                {
                    go.GetComponent<RectTransform>().localPosition = new Vector3(-800, -140, 0);
                }
            }
        }

        // Use this for initialization
        public virtual void Start()
        {
            // The subclasses branch on the mode read here: 1 shows the on-screen keyboard, and
            // other values hide it. settingKBObject later writes only the cache, not this value.
            CommonParamsSingle.GetInstance().SingleAudioSourceStatic = CacheUserParameter.Instance.getSingleAudioSource();
            _commonParams.SetPrefabSymbol((GameObject)Resources.Load("Prefabs/SymbolPrefab"));
            _commonParams.SetPrefabLine((GameObject)Resources.Load("Prefabs/LinePrefab"));
            _paramsGetter.SetUnit(16);
            // countDown is still 0 at this point; Clear sets the real value after the score is
            // drawn.
            timeAmountText.GetComponent<Text>().text = countDown.ToString();
            movesAmountText.GetComponent<Text>().text = CacheUserParameter.Instance.getSingleCurrentLevel().ToString();
            settingKBObject();
        }

        /// <summary>
        /// 移除多余五线谱，释放内存
        /// </summary>
        public void removeParagraph()
        {
            if (GameObject.Find("Paragraph1") != null)
            {
                Destroy(GameObject.Find("Paragraph1"));
            }
        }

        /// <summary>
        /// 开始关卡
        /// </summary>
        public void initStart()
        {
            if (endOrNotPopup()) //验证是否为最后一关否则关卡步数无限增长
            {
                return;
            }
            // Stops notes still scheduled from a previous run before the old staff is removed.
            CancelInvoke("DrawMeasure");

            //清空当前关卡遗留的谱面，避免谱面重叠
            removeParagraph();

            // Counters start at zero. The progress value starts at 0.12 for CheckValue to add to,
            // although Clear shows the bar at 0 until the first hit.
            _commonParamsST.RightNumber = 0;
            _commonParamsST.ErrorNumber = 0;
            _commonParamsST.ComboNumber = 0;   //计算combo的临时变量
            _commonParamsST.LevelFinalScore = 0; //分数清零
            _commonParamsST.Increase = 0.12f; //进度条设置初始基础值12%即0.12

            settingKBObject();

            //显示音符库的同时开始计时
            playButton.SetActive(false);
        }

        /// <summary>
        /// 验证是否最后一关
        /// </summary>
        private bool endOrNotPopup()
        {
            // Levels run from 1 to freeStep.Length. Past the end a notice opens and the stored
            // level steps back by one, so the last level stays current.
            if (CacheUserParameter.Instance.getSingleCurrentLevel() > _commonParamsST.freeStep.Length)
            {
                MelriTro.Home.MountConfirmPopup mountConfirmPopup = GetComponent<PopupOpener>().confirmPrefab.GetComponent<MelriTro.Home.MountConfirmPopup>();
                mountConfirmPopup.yesShow = true;
                mountConfirmPopup.noShow = false;
                mountConfirmPopup.titleText = "提示";
                mountConfirmPopup.contentText = "当前已经是最后一关了\n更多音符我们正在开发中。";
                GetComponent<PopupOpener>().OpenComfirmPopup();
                CacheUserParameter.Instance.setSingleCurrentLevel(CacheUserParameter.Instance.getSingleCurrentLevel() - 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置键盘
        /// </summary>
        private void settingKBObject()
        {
            // Level 1 always uses mode 1 and overwrites the stored choice. In any other mode the
            // keyboard is hidden and the background music is paused.
            if (CacheUserParameter.Instance.getSingleCurrentLevel() == 1)
            {
                CacheUserParameter.Instance.setSingleAudioSource(1);
            }

            if (CacheUserParameter.Instance.getSingleAudioSource() == 1)
            {
                KBObject.SetActive(true);
            }
            else
            {
                KBObject.SetActive(false);
                GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().Pause();
            }
        }

        /// <summary>
        /// 读取xml文件
        /// </summary>
        /// <returns></returns>
        public IEnumerator xmlRead(string xmlFileName)
        {
            // xmlFileName is appended as is, so it needs a leading '/', as in "/STDemo.xml".
            string readUrl = Application.streamingAssetsPath + xmlFileName;

            System.Uri uri = new System.Uri(readUrl);
            using (UnityWebRequest request = UnityWebRequest.Get(uri))
            {
                // Waits for the request inside the coroutine. On failure only the error is logged
                // and nothing is drawn, so the subclass's FixedUpdate keeps waiting for the
                // templates.
                yield return request.SendWebRequest();
                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.Log(request.error);
                }
                else
                {
                    // The text is stored on CommonParams before DrawScore runs.
                    _commonParams.xmlText = request.downloadHandler.text;
                    DrawScore();
                }
            }
        }

        /// <summary>
        /// 清空残余选项
        /// </summary>
        public void Clear()
        {
            star1.GetComponent<Animator>().SetBool("toGrey", true);
            star2.GetComponent<Animator>().SetBool("toGrey", true);
            star3.GetComponent<Animator>().SetBool("toGrey", true);
            star1.GetComponent<Animator>().SetBool("toYellow", false);
            star2.GetComponent<Animator>().SetBool("toYellow", false);
            star3.GetComponent<Animator>().SetBool("toYellow", false);

            // Shows the current level number in the moves field.
            movesAmountText.GetComponent<Text>().text = CacheUserParameter.Instance.getSingleCurrentLevel().ToString();

            //记载当前关卡的各项音符的权重
            _commonParamsST.resetFreeStepWeight(CacheUserParameter.Instance.getSingleCurrentLevel());

            progressBarColorAnimation.GetComponent<Image>().fillAmount = 0f;

            EventManager.TriggerEvent(MelriTro.Manager.EventType.ClearSingle, null);
            // maxAddShow is the smaller of the stored single amount and the current level. For
            // example, an amount of 5 gives 3 at level 3 and 5 at level 8.
            if (CacheUserParameter.Instance.getSingleAmount() > CacheUserParameter.Instance.getSingleCurrentLevel())
            {
                maxAddShow = CacheUserParameter.Instance.getSingleCurrentLevel();
            }
            else
            {
                maxAddShow = CacheUserParameter.Instance.getSingleAmount();
            }
            // With AddShow at 0 and IsPause false, the subclass's FixedUpdate starts placing notes
            // on its next step.
            _commonParamsST.AddShow = 0;

            countDown = _commonParamsST.LevelPlayTime;
            _commonParamsST.IsPause = false;
        }

        /// <summary>
        /// 绘制谱面
        /// </summary>
        public virtual void DrawScore()
        {
            // The measures are generated first, then the view is built from them, then Clear
            // resets the run. The override in SinglePlayController reads scoreList, so it calls
            // this method first.
            XmlFacade xmlFacade = new XmlFacade();
            parentObject = GameObject.Find("Canvas");
            screenSize = new List<float>();
            screenSize.Add(Screen.width); //当前屏幕宽
            screenSize.Add(Screen.height); //当前屏幕高度

            ScoreGeneratorSingle scoreGenerator = new ScoreGeneratorSingle(xmlFacade.GetBeat().GetBeats(), xmlFacade.GetBeat().GetBeatType());
            scoreList = scoreGenerator.Generate(xmlFacade.GetMeasureList());

            //绘制谱面
            scoreNoteView = new ScoreViewSingle(scoreList, parentObject, screenSize);
            Clear();
        }

        public void setPause()
        {
            // Pausing stops the subclass's countdown and note placement.
            _commonParamsST.IsPause = true;
        }
    }
}
