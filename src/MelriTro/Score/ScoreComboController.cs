/*
 * Turns correct and wrong note events from the event manager into a rolling score display and a
 * timed combo counter, and writes the totals into the shared CommonParamsSingle instance. A
 * correct note extends or restarts the combo, refreshes its countdown bar and calls RollingScore,
 * which adds points chosen by the combo length and tweens the text toward the new total. A wrong
 * note ends the combo, and the clear event zeroes every counter and stops the tween.
 */
using DG.Tweening;
using MelriTro.Manager;
using MelriTro.Single;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MelriTro.Score
{
    public class ScoreComboController : MonoBehaviour
    {
        CommonParamsSingle _commonParamsST = CommonParamsSingle.GetInstance();

        [Header("显示分数区")]
        [SerializeField]
        public Text scoreText;

        [SerializeField]
        float fromScore;

        [SerializeField]
        float toScore;

        [SerializeField]
        float animationTime = 2.5f; //动画展示时间

        Tweener scoreTween; //滚动分数动画

        /// <summary>
        /// Holds the target total, set as soon as a tween starts, so the next hit tweens from the
        /// target rather than from the value on screen.
        /// </summary>
        public int score { get; private set; }

        [SerializeField]
        public Animator comboAnim;//连击动画

        [Header("连击效果区")]
        [SerializeField]
        float comboExpiredTime = 2;

        float lastHitTime;

        [SerializeField]
        int comboCount;
        public Image comboImg;//显示区域
        public Text comboText;//显示连击数

        void Start()
        {
            EventManager.AddEventListener(EventType.RightNoteSingle, OnRightNoteScore);
            EventManager.AddEventListener(EventType.ClearSingle, OnClear);
            EventManager.AddEventListener(EventType.ErrorNoteSingle, OnErrorNote);
            score = 0;
            comboCount = 0;
            comboImg.gameObject.SetActive(false);
            comboText.gameObject.SetActive(false);
        }

        private void OnRightNoteScore(EventData data)
        {
            // A hit extends the combo only within comboExpiredTime seconds of the last hit; with
            // the default 2, hits at 10.0 s and 11.5 s chain, hits at 10.0 s and 12.5 s do not.
            if (Time.time <= lastHitTime + comboExpiredTime)  //判断时间在连击时间范围内
            {
                comboCount++;
                StartCoroutine("UpdateComboCore");

                if (_commonParamsST.ComboNumber < comboCount)
                {
                    _commonParamsST.ComboNumber = comboCount;
                }
            }
            else
            {
                if (_commonParamsST.ComboNumber < comboCount)
                {
                    _commonParamsST.ComboNumber = comboCount;
                }
                // Zeroing then incrementing makes a new chain start at 1, after the old chain's
                // length was kept as the best combo if it was larger.
                comboCount = 0;
                comboCount++;
                comboImg.fillAmount = 1;
                StartCoroutine("UpdateComboCore");
            }
            comboImg.gameObject.SetActive(true);
            comboText.gameObject.SetActive(true);
            comboText.text = "连击 <color=orange>" + comboCount + "</color>";
            lastHitTime = Time.time;
            _commonParamsST.NoteBegin = Time.time;
            _commonParamsST.ErrorComboNumber = 0;
            _commonParamsST.IsShowKBToast = false;
            RollingScore();
        }

        /// <summary>
        /// 更新模拟的分数
        /// </summary>
        private void RollingScore()
        {
            fromScore = score;//动画开始值
            int comboScore;
            // Takes the first of eight rows whose column 0 is above the current combo and awards
            // its column 1 points times RightNumberWeight; for example, a row of (10, 5) with a
            // weight of 2 gives a combo of 3 a gain of 10.
            for (int i = 0; i < 8; i++)
            {
                if (comboCount < _commonParamsST.singleSceneComboScoreRule[i, 0])
                {
                    comboScore = _commonParamsST.singleSceneComboScoreRule[i, 1];
                    //动画停止值
                    toScore = fromScore + comboScore * _commonParamsST.RightNumberWeight;
                    break;
                }
            }
            
            _commonParamsST.RightNumber++;
            _commonParamsST.ErrorComboNumber = 0;
            _commonParamsST.LevelFinalScore = (int)toScore;
            // Getter and setter share fromScore, so the tween moves it to toScore over
            // animationTime seconds, printing each step as four digits such as 0042.
            scoreTween = DOTween.To(
            () =>
            {
                return fromScore;
            },
            (float x) =>
            {
                fromScore = x;
                scoreText.text = x.ToString("0000");
            }, toScore, animationTime);
            score = (int)toScore;
            comboAnim.SetTrigger("Active");
        }

        private void OnErrorNote(EventData data)
        {
            _commonParamsST.ErrorNumber++;
            _commonParamsST.ErrorComboNumber++;
            comboCount = 0;
            comboImg.gameObject.SetActive(false);
            comboText.gameObject.SetActive(false);
        }

        private void OnClear(EventData data)
        {
            _commonParamsST.RightNumber = 0;
            _commonParamsST.ErrorNumber = 0;
            _commonParamsST.ComboNumber = 0;
            _commonParamsST.LevelFinalScore = 0;
            if (scoreTween != null) scoreTween.Kill();
            scoreText.text = "0";
            score = 0;
            comboCount = 0;
            comboImg.gameObject.SetActive(false);
            comboText.gameObject.SetActive(false);
        }


        private IEnumerator UpdateComboCore()
        {
            float percent = 1.0f;
            int currentComboCount = comboCount;//获取到当前的连击数
            while (percent > 0)
            {
                if (currentComboCount == comboCount)
                {

                    // Each frame removes deltaTime / comboExpiredTime, so the fill bar empties in
                    // comboExpiredTime seconds, about 120 frames at 60 fps with the default 2.
                    percent -= Time.deltaTime / comboExpiredTime;
                    comboImg.fillAmount = percent;
                }
                else
                {
                    //当过程中发生了连击，这里是停止协程，然后重新开启
                    StopCoroutine("UpdateComboCore");
                    StartCoroutine("UpdateComboCore");
                }
                yield return null;
            }



            //到时间默认为0
            comboCount = 0;
            // Reaching here means the window passed with no new hit, so the combo ends and its
            // display is hidden.
            comboImg.gameObject.SetActive(false);
            comboText.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            EventManager.RemoveEventListener(EventType.RightNoteSingle, OnRightNoteScore);
            EventManager.RemoveEventListener(EventType.ErrorNoteSingle, OnErrorNote);
            EventManager.RemoveEventListener(EventType.ClearSingle, OnClear);
        }
    }




}
