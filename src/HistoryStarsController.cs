/*
 * Shows the player's best result for the current level as three stars. Every refresh first resets
 * all stars to grey, then asks the server for the best score if the user is logged in. Logged-out
 * users have the whole object hidden. The callback lights each star whose threshold from the
 * shared level rule table the best score reaches. On failure, or when the reply has no score, it
 * shows a no-network message instead.
 */
using System;
using MelriTro.CacheData;
using MelriTro.Http;
using MelriTro.Single;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Debug = MelriTro.Debug;

public class HistoryStarsController : MonoBehaviour {
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public GameObject historyText;

    void Start() {
        setHistoryStars();
    }

    /// <summary>
    /// Cancelling any pending call before scheduling a new one means rapid repeated calls produce a
    /// single refresh half a second after the last one.
    /// </summary>
    public void setHistoryStarsInvoke() {
        CancelInvoke("setHistoryStars");
        Invoke("setHistoryStars", 0.5f);
    }

    private void setHistoryStars() {
        // Resetting to grey first means a refresh never leaves stars lit from a previous level.
        star1.GetComponent<Animator>().SetBool("toGrey", true);
        star2.GetComponent<Animator>().SetBool("toGrey", true);
        star3.GetComponent<Animator>().SetBool("toGrey", true);
        star1.GetComponent<Animator>().SetBool("toYellow", false);
        star2.GetComponent<Animator>().SetBool("toYellow", false);
        star3.GetComponent<Animator>().SetBool("toYellow", false);
        if (CacheDataUser.Instance.isLogin()) {
            SingleHttp singleHttp = new SingleHttp();
            string level = "" + CacheUserParameter.Instance.getSingleCurrentLevel();
            singleHttp.getMaxRightByLevel(level, getMaxRightByLevelCallBack);
        }
        else {
            this.gameObject.SetActive(false);
        }
    }

    void getMaxRightByLevelCallBack(bool status, string message) {
        if (status) {
            JsonData jsonData = JsonMapper.ToObject(message);
            // A missing maxRight is treated the same as a failed request.
            if (jsonData["result"]["maxRight"] == null) {
                historyText.GetComponent<Text>().text = "无网络";
                return;
            }

            int maxRight = Convert.ToInt32(jsonData["result"]["maxRight"].ToString());
            int level = Convert.ToInt32(jsonData["result"]["level"].ToString());
            historyText.GetComponent<Text>().text = "历史最高";
            // Levels are 1-based while table rows are 0-based; columns 2, 3 and 4 hold the one-,
            // two- and three-star thresholds, so level 3 with maxRight 8 lights a star only if row
            // 2 holds a value of 8 or less in that column.
            if (maxRight >= CommonParamsSingle.GetInstance().singleSceneLevelPlayRule[level - 1, 2]) {
                star1.GetComponent<Animator>().SetBool("toGrey", false);
                star1.GetComponent<Animator>().SetBool("toYellow", true);
            }

            if (maxRight >= CommonParamsSingle.GetInstance().singleSceneLevelPlayRule[level - 1, 3]) {
                star2.GetComponent<Animator>().SetBool("toGrey", false);
                star2.GetComponent<Animator>().SetBool("toYellow", true);
            }

            if (maxRight >= CommonParamsSingle.GetInstance().singleSceneLevelPlayRule[level - 1, 4]) {
                star3.GetComponent<Animator>().SetBool("toGrey", false);
                star3.GetComponent<Animator>().SetBool("toYellow", true);
            }
        }
        else {
            historyText.GetComponent<Text>().text = "无网络";
        }
    }
}
