using System;
using LitJson;
using MelriTro.Bean;
using MelriTro.CacheData;
using MelriTro.Http;
using UnityEngine;

namespace MelriTro
{
    /// <summary>
    /// App start: machine code, first-open log and the update check. After login it stores the
    /// user and token and sends the rounds queued in CacheDataSingle.
    /// </summary>
    [AutoSingleton(true)]
    public class InitApplication : MonoSingleton<InitApplication>
    {
        // 个人中心检查更新时为true，不跳过用户拒绝过的版本
        public bool checkedUpdateBool;
        // 退出登录时为true
        public bool loginWxBool;

        void Start()
        {
            if (Instance != this)
            {
                return;
            }
            // 第一次打开App
            if (CacheDataUser.Instance.getMachineCode().Equals(""))
            {
                CacheDataUser.Instance.setMachineCode(SystemInfo.deviceUniqueIdentifier);
                new UserHttp().addFirstOpenAppLog(SystemInfo.deviceUniqueIdentifier, null);
            }
            checkUpdateVersion(true, null);
        }

        /// <summary>
        /// Opens Prefabs/MountAPKInstall under Canvas when the server has a newer version,
        /// otherwise calls onLatest. isSaveVersion lets "not now" remember the version.
        /// </summary>
        public void checkUpdateVersion(bool isSaveVersion, Action onLatest)
        {
            new HomeHttp().checkVersion(Application.version, (status, message) =>
            {
                if (!status)
                {
                    return;
                }
                JsonData data = JsonMapper.ToObject(message)["result"];
                string version = data["version"].ToString();
                if (new Version(version) <= new Version(Application.version) || !checkedUpdateBool && version.Equals(CacheDataOther.Instance.getNotUpdateVersion()))
                {
                    onLatest?.Invoke();
                    return;
                }
                GameObject popup = (GameObject)Instantiate(Resources.Load("Prefabs/MountAPKInstall"));
                MountAPKInstall install = popup.GetComponent<MountAPKInstall>();
                install.version = version;
                install.apkUrl = data["apkUrl"].ToString();
                install.apkSize = float.Parse(data["apkSize"].ToString());
                install.enforced = (int)data["enforced"];
                install.content = data["content"].ToString();
                install.isSaveVersion = isSaveVersion;
                popup.SetActive(true);
                popup.transform.localScale = Vector3.zero;
                popup.transform.SetParent(GameObject.Find("Canvas").transform, false);
                popup.GetComponent<Popup>().Open();
            });
        }

        /// <summary>
        /// Logs in with the openid or Apple user id; on success stores the user and token, sends
        /// the queued rounds (each leaves the queue once the server takes it), then calls onDone.
        /// </summary>
        public void initLoginOAuth(string id, string loginType, Action onDone)
        {
            new UserHttp().loginOAuth(id, loginType, (status, message) =>
            {
                if (!status)
                {
                    return;
                }
                JsonData result = JsonMapper.ToObject(message)["result"];
                JsonData member = result["member"];
                // JSON的null存为""
                UserInfoBean user = new UserInfoBean();
                user.Id = member["id"] + "";
                user.NickName = member["nickName"] + "";
                user.OpenId = member["openId"] + "";
                user.HeadImgUrl = member["headImgUrl"] + "";
                user.AppleUserId = member["appleUserId"] + "";
                CacheDataUser.Instance.setUser(user);
                CacheDataUser.Instance.setXAccessToken(result["token"] + "");
                foreach (SingleBean bean in CacheDataSingle.Instance.getNotSubmitList())
                {
                    new SingleHttp().add(bean, (ok, msg) =>
                    {
                        if (ok)
                        {
                            CacheDataSingle.Instance.removeNotSubmitList(bean);
                        }
                    });
                }
                onDone?.Invoke();
            });
        }
    }
}
