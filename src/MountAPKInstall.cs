/*
 * Drives an update popup. Start fills in the notes text and hides the progress UI. When enforced
 * is 1, it also removes the skip button and centres the update button. Skipping can store the
 * version so the prompt is not repeated for it. Choosing to update swaps the buttons for a
 * progress bar and runs a coroutine that downloads the package, writes it to app storage and hands
 * the path to the Android activity for installation. Either outcome ends by closing the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MelriTro;
using MelriTro.CacheData;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Debug = MelriTro.Debug;

public class MountAPKInstall : MonoBehaviour {
    public float apkSize;
    public int enforced;
    public string version;
    public GameObject updateButton;
    public GameObject notUpdateButton;
    public GameObject updateContent;
    public Slider updateSlider;
    public GameObject progressText;
    public string apkUrl = "";
    public string content = "";
    public bool isSaveVersion = true;
    private void Start() {
        updateContent.GetComponent<Text>().text = content;
        updateSlider.gameObject.SetActive(false);
        progressText.SetActive(false);
        // With only one button left, x = 0 moves the update button to the horizontal centre of its
        // parent.
        if (enforced == 1) {
            notUpdateButton.SetActive(false);
            RectTransform rectTransform = updateButton.GetComponent<RectTransform>();
            Vector3 position = rectTransform.localPosition;
            position.x = 0;
            rectTransform.localPosition = position;
        }
    }

    public void notUpdateClick() {
        // isSaveVersion controls whether this version is recorded as skipped, so the same prompt
        // is not shown again for it.
        if (isSaveVersion) {
            CacheDataOther.Instance.setNotUpdateVersion(version);
        }
    }

    public void installApkClick() {
        notUpdateButton.SetActive(false);
        updateButton.SetActive(false);
        updateSlider.gameObject.SetActive(true);
        progressText.SetActive(true);
        StartCoroutine(InstallApk());
    }

    /// <summary>
    /// On iOS the link is opened in the system handler instead of being downloaded, and the popup
    /// closes at once.
    /// </summary>
    private void installIos() {
        Application.OpenURL(apkUrl);
        GetComponent<Popup>().Close();
    }

    private IEnumerator InstallApk() {
        using UnityWebRequest webRequest = UnityWebRequest.Get(apkUrl);
        webRequest.SendWebRequest();
        while (true) {
            // downloadProgress runs from 0 to 1, so 0.42 becomes 42 on the slider and is shown as
            // "42%".
            float progress = webRequest.downloadProgress * 100;
            updateSlider.value = progress;
            progressText.GetComponent<Text>().text = Convert.ToInt32(progress).ToString() + "%";
            // The UI is updated before the isDone check, so the final progress is shown before the
            // loop exits.
            if (webRequest.isDone) break;
            // Yielding a value waits one frame, so progress is polled once per frame.
            yield return 1;
        }

        if (!string.IsNullOrEmpty(webRequest.error)) {
            Debug.LogError(webRequest.error);
            GetComponent<Popup>().Close();
            yield break;
        }

        try {
            //将下载的缓冲区数据，写入文件
            //写入的目录，必须是在沙盒内
            string apkPath = Application.persistentDataPath + "/test.apk";
            // The whole downloaded body is held in memory and written in one call, overwriting any
            // earlier file at the same path.
            File.WriteAllBytes(apkPath, webRequest.downloadHandler.data);
            using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject ab = up.GetStatic<AndroidJavaObject>("currentActivity")) {
                    // Installation is delegated to a method on the current Android activity, which
                    // receives the saved file path.
                    ab.Call("InstallApk", apkPath);
                }
            }
        }
        catch (Exception ex) {
            Debug.LogError(ex);
        }
        // The popup closes whether installation succeeded or an exception was logged.
        GetComponent<Popup>().Close();
    }
}
