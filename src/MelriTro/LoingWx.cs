/*
 * Runs the user login screen. On Start it reads the cached login state and shows cached user info,
 * and if an id is cached it runs OAuth init again with login type "1" for WeChat or "2" for Apple.
 * Each login button first checks the agreement toggle, then asks ShareSDK for user info. On
 * success the data goes to the server's register call. Its callback parses the returned id, stores
 * the login type and runs OAuth init, which ends in setUserInfoToUI. The login-type strings tie
 * each cached id to its platform.
 */
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using MelriTro;
using System.Collections;
using UnityEngine.Networking;
using MelriTro.Bean;
using MelriTro.Http;
using MelriTro.CacheData;
using MelriTro.Util;
using MelriTro.Home;

namespace MelriTro
{
    // 微信登录注册
    public class LoingWx : MonoBehaviour
    {
        /// <summary>
        /// Fetched on each login click instead of in Start.
        /// </summary>
        private ShareSDK ssdk;
        private MobSDK mobsdk;
        public GameObject avatar;
        public GameObject nameText;
        public GameObject userAgreementText;
        public Toggle agreeToggle;

        void Start()
        {
            // MobSDK must be on the same GameObject, because it is used immediately.
            mobsdk = this.gameObject.GetComponent<MobSDK>();
            mobsdk.submitPolicyGrantResult(true);
            string openid = CacheDataUser.Instance.getOpenId();
            string appleUserId = CacheDataUser.Instance.getAppleUserId();
            string loginType = CacheDataUser.Instance.getLoginType();
            // Cached info is shown at once. If an OAuth refresh follows, setUserInfoToUI runs a
            // second time in its callback.
            if (CacheDataUser.Instance.isLogin())
            {
                setUserInfoToUI();
            }
            // Equals is called on the returned strings, so each cache getter must return a
            // non-null value such as an empty string.
            if (loginType.Equals("1") && !openid.Equals(""))
            {
                InitApplication.Instance.initLoginOAuth(openid, loginType, () =>
                {
                    // 初始化登录Oauth,更新信息到页面
                    setUserInfoToUI();
                });
            }
            if (loginType.Equals("2") && !appleUserId.Equals(""))
            {
                InitApplication.Instance.initLoginOAuth(appleUserId, loginType, () =>
                {
                    // 初始化登录Oauth,更新信息到页面
                    setUserInfoToUI();
                });
            }
        }

        /// <summary>
        /// 更新UI界面为登录用户的信息
        /// </summary>
        public void setUserInfoToUI()
        {
            // The login button is found by its full hierarchy path, so renaming or moving it under
            // the Canvas breaks this lookup. On the refresh after login it is already hidden.
            userAgreementText.SetActive(false);
            // 关闭登录按钮
            GameObject wxLoginButton = GameObject.Find("Canvas/Login Button/Wx Login Button");
            // The button may be absent or already hidden, so a null result is tolerated.
            if (wxLoginButton != null) wxLoginButton.SetActive(false);
            // 名称设置
            nameText.GetComponent<Text>().text = CacheDataUser.Instance.getNickName();
            string headUrl = CacheDataUser.Instance.getHeadImgUrl();
            // The avatar is set asynchronously. The sprite covers the whole texture with a centred
            // pivot; for example, a 132x132 texture gives Rect(0,0,132,132).
            StartCoroutine(setHeadImage(headUrl, tex =>
            {
                Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                avatar.GetComponent<Image>().sprite = spr;
            }));
        }

        /// <summary>
        /// 加载头像图片
        /// </summary>
        /// <param name="imgUrl">头像地址</param>
        /// <param name="callback">加载完成回调</param>
        /// <returns></returns>
        IEnumerator setHeadImage(string imgUrl, System.Action<Texture2D> callback)
        {
            // Waits for LoadImageManager's routine, which hands the texture to callback.
            yield return LoadImageManager.instance.LoadImage(imgUrl, callback);
        }

        /// <summary>
        /// 微信拉取授权获取用户信息
        /// </summary>
        public void wxUserInfoClick()
        {
            // 先判断用户协议
            if (agreeToggle.isOn)
            {
                // The handler is assigned before GetUserInfo so the response reaches it. Both
                // login clicks overwrite the same showUserHandler field, so only the last one
                // assigned receives responses.
                ssdk = this.gameObject.GetComponent<ShareSDK>();
                //用户授权事件回调委托赋值
                ssdk.showUserHandler = GetUserInfoResultHandler;
                ssdk.GetUserInfo(PlatformType.WeChat);
            }
            else
            {
                noSelectUserAgreementPopup("信息提示", "同意用户协议和隐私政策\n才可以授权哦。");
            }

        }

        /// <summary>
        /// 苹果授权
        /// </summary>
        public void appleUserInfoClick()
        {
            // 先判断用户协议
            if (agreeToggle.isOn)
            {
                ssdk = this.gameObject.GetComponent<ShareSDK>();
                //用户授权事件回调委托赋值
                ssdk.showUserHandler = GetUserInfoAppleResultHandler;
                ssdk.GetUserInfo(PlatformType.AppleAccount);
            }
            else
            {
                noSelectUserAgreementPopup("信息提示", "同意用户协议和隐私政策\n才可以授权哦。");
            }
        }

        /// <summary>
        /// 没有选择用户协议弹出框
        /// </summary>
        /// <param name="titleText">标题文字</param>
        /// <param name="contentText">内容文字</param>
        void noSelectUserAgreementPopup(string titleText, string contentText)
        {
            // Settings are written onto the prefab's component before OpenPopup clones it, so the
            // clone copies them. They also stay on the prefab for any later opening.
            MountConfirmPopup mountConfirmPopup = GetComponent<PopupOpener>().popupPrefab.GetComponent<MountConfirmPopup>();
            
            // 右边按钮
            mountConfirmPopup.yesShow = true;
            // 左边按钮
            mountConfirmPopup.noShow = false;
            
            mountConfirmPopup.titleText = titleText;
            mountConfirmPopup.contentText = contentText;
            
            GetComponent<PopupOpener>().OpenPopup();
        }

        /// <summary>
        /// 授权微信
        /// </summary>
        /// <param name="reqID"> 请求ID </param>
        /// <param name="state"> 返回状态 </param>
        /// <param name="type"> 平台类型 </param>
        /// <param name="result">回调结果数据</param>
        void GetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            if (state == ResponseState.Success)
            {
                UserInfoBean userInfoBean = new UserInfoBean();
                // Missing keys make the Hashtable return null, so ToString throws. Every key read
                // here must be present in a successful result.
                userInfoBean.WechatOnlyCode = result["unionid"].ToString();
                userInfoBean.Province = result["province"].ToString();
                userInfoBean.City = result["city"].ToString();
                userInfoBean.OpenId = result["openid"].ToString();
                userInfoBean.Sex = result["sex"].ToString();
                userInfoBean.NickName = result["nickname"].ToString();
                userInfoBean.HeadImgUrl = result["headimgurl"].ToString();
                UserHttp userHttp = new UserHttp();
                // The server's answer arrives in registerWxCallBack.
                userHttp.memberRegister(userInfoBean, registerWxCallBack);
            }
            else if (state == ResponseState.Fail)
            {
                // Inside this namespace Debug resolves to MelriTro.Debug, whose methods are empty.
                // Only print reaches Unity's console.
                Debug.Log("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
                print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
            }
            else if (state == ResponseState.Cancel)
            {
                Debug.Log("cancel !");
                print("cancel !");
            }
        }


        /// <summary>
        /// 自己服务器
        /// </summary>
        /// <param name="status"></param>
        /// <param name="message"></param>
        public void registerWxCallBack(bool status, string message)
        {
            if (status)
            {
                // 注册成功就去登录
                string openId = JsonMapper.ToObject(message)["result"]["openId"].ToString();
                // The type is stored first because initLoginOAuth reads it back through
                // getLoginType, which passes "1". The message must be JSON containing
                // result.openId.
                CacheDataUser.Instance.setLoginType("1");
                InitApplication.Instance.initLoginOAuth(openId, CacheDataUser.Instance.getLoginType(), () =>
                {

                    // 初始化登录Oauth,更新信息到页面
                    setUserInfoToUI();
                });
            }
            else
            {
                Debug.Log("注册失败" + message);
            }
        }

        /// <summary>
        /// 授权苹果
        /// </summary>
        /// <param name="reqID"> 请求ID </param>
        /// <param name="state"> 返回状态 </param>
        /// <param name="type"> 平台类型 </param>
        /// <param name="result">回调结果数据</param>
        void GetUserInfoAppleResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            if (state == ResponseState.Success)
            {
                // user, token and authCode are required. Only the name is optional.
                var user = result["user"].ToString();
                var token = result["token"].ToString();
                var authCode = result["authCode"].ToString();
                string fullName = "";
                // When fullName is missing or not a Hashtable, the exception is swallowed and the
                // name stays "". Names are joined with no separator, so "Li" and "Ming" give
                // "LiMing".
                try
                {
                    fullName = ((Hashtable)result["fullName"])["firstName"].ToString() + ((Hashtable)result["fullName"])["lastName"].ToString();
                }
                catch (System.Exception)
                {
                }
                UserHttp userHttp = new UserHttp();
                userHttp.memberRegisterApple(user, token, authCode, fullName, registerAppleCallBack);

            }
            else if (state == ResponseState.Fail)
            {
                // The failure is reported through the same one-button popup used for the agreement
                // prompt.
                noSelectUserAgreementPopup("信息提示", "登陆失败,IOS13+才支持\n请使用微信登陆");

            }
            else if (state == ResponseState.Cancel)
            {
                Debug.Log("cancel !");
                print("cancel !");
            }
        }

        /// <summary>
        /// 自己服务器
        /// </summary>
        /// <param name="status"></param>
        /// <param name="message"></param>
        public void registerAppleCallBack(bool status, string message)
        {
            if (status)
            {
                // 注册成功就去登录
                string appleUserId = JsonMapper.ToObject(message)["result"]["appleUserId"].ToString();
                // Apple logins use type "2", mirroring the WeChat path.
                CacheDataUser.Instance.setLoginType("2");
                InitApplication.Instance.initLoginOAuth(appleUserId, CacheDataUser.Instance.getLoginType(), () =>
                {

                    // 初始化登录Oauth,更新信息到页面
                    setUserInfoToUI();
                });
            }
            else
            {
                Debug.Log("注册失败" + message);
            }
        }

    }
}
