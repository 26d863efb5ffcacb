/*
 * Fills the profile popup for the cached user with nickname, avatar, totals and a table of recent
 * plays, or shows a logged-out layout. Start picks the layout from CacheDataUser.isLogin and fires
 * the HTTP requests. Their callbacks, showLevelAndScoreCallBack and GetSingePlayDatesTop10, write
 * into the scene once the replies arrive. The other public methods are button handlers for
 * checking updates, logging out and choosing the report type, which is saved per user through
 * CacheUserParameter.
 */
using System;
using System.Collections;
using MelriTro.Http;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MelriTro.Bean;
using MelriTro.Util;
using MelriTro.CacheData;
using LitJson;

namespace MelriTro.Home
{
	public class ProfilePopupController : MonoBehaviour
	{
		public GameObject nickNameTextGameObject;

		public GameObject levelAmountTextGameObject;

		public GameObject scoreTextGameObject;

		public GameObject playTimesTextGameObject;

		public GameObject noteAmountTextGameObject;

		public GameObject headGameObject;

		public GameObject exitButtonGameObject;

		public GameObject checkUpdateButtonGameObject;

		public GameObject versionGameObject;

		[Header("个人数据统计切换视图")]
		public GameObject RowData;

		[Space]
		public Toggle solFaOption1;

		public Toggle solFaOption2;

		private int optionBoxIndex;

		private ArrayList tempRowList = new ArrayList();

		private void Awake()
		{
			for (int i = 0; i < 10; i++)
			{
				ProfileTop10Bean profileTop10Bean = new ProfileTop10Bean();
				profileTop10Bean.PlayTime = "17:50";
				profileTop10Bean.Level = i * 2 + "";
				profileTop10Bean.RightNote = i * 40 + "";
				profileTop10Bean.Combo = i * 4 + "";
				profileTop10Bean.RightRate = i * 5 + "%";
				profileTop10Bean.Score = i * 200 + "";
				tempRowList.Add(profileTop10Bean);
			}
		}

		private void Start()
		{
			UmengManager.Event("profile_popup", "个人中心打开");
			versionGameObject.GetComponent<Text>().text = Application.version;
			if (CacheDataUser.Instance.isLogin())
			{
				nickNameTextGameObject.GetComponent<Text>().text = CacheDataUser.Instance.getNickName();
				SingleHttp singleHttp = new SingleHttp();
				singleHttp.getLevelAndScore(showLevelAndScoreCallBack);
				// The loaded texture becomes a sprite covering the whole image with its pivot at
				// the center, and is set on the head Image.
				StartCoroutine(setHeadImage(CacheDataUser.Instance.getHeadImgUrl(), delegate(Texture2D tex)
				{
					Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					headGameObject.GetComponent<Image>().sprite = sprite;
				}));
			}
			else
			{
				// Logged out, the exit button is hidden and the check-update button moves to x = 0
				// to sit centered. The parent of the score text, which holds the totals, is hidden
				// too.
				exitButtonGameObject.SetActive(false);
				RectTransform rectTransform = checkUpdateButtonGameObject.GetComponent<RectTransform>();
				Vector3 localPosition = rectTransform.localPosition;
				localPosition.x = 0f;
				rectTransform.localPosition = localPosition;
				scoreTextGameObject.transform.parent.gameObject.SetActive(false);
				nickNameTextGameObject.GetComponent<Text>().text = "还没登陆哦！";
			}
			UserHttp userHttp = new UserHttp();
			// The recent-play request is sent only for a logged-in user, so GetSingePlayDatesTop10
			// is not triggered from here otherwise.
			if (CacheDataUser.Instance.isLogin())
			{
				userHttp.GetLastTenSingleData(GetSingePlayDatesTop10);
			}
		}

		public void GetSingePlayDatesTop10(bool status, string message)
		{
			// The lookup uses an absolute path that includes "ProfilePopup(Clone)". It finds the
			// table only when this popup was instantiated under Canvas with Unity's default clone
			// name; otherwise Find returns null and GetComponent throws.
			Text handleText = GameObject.Find("Canvas/ProfilePopup(Clone)/Data Table/Scroll View/HandleText").GetComponent<Text>();
			if (!status)
			{
				handleText.enabled = true;
				handleText.text = "登录后才能统计练习数据";
				return;
			}
			// A null "result" means there are no plays, and a message is shown instead of rows.
			JsonData jsonData = JsonMapper.ToObject(message)["result"];
			if (jsonData == null)
			{
				handleText.enabled = true;
				handleText.text = "当前没有练习数据";
				return;
			}
			handleText.enabled = false;
			ArrayList profileTop10PO = ProfileTop10Bean.GetProfileTop10PO(jsonData);
			GameObject content = GameObject.Find("Canvas/ProfilePopup(Clone)/Data Table/Scroll View/Viewport/Content");
			for (int i = 0; i < profileTop10PO.Count; i++)
			{
				GameObject row = Instantiate(RowData, content.transform.position, content.transform.rotation);
				row.name = "row" + (i + 1);
				// SetParent keeps the world transform, so the scale is reset to one afterwards to
				// keep the row at the prefab's own size.
				row.transform.SetParent(content.transform);
				row.transform.localScale = Vector3.one;
				ProfileTop10Bean profileTop10Bean = (ProfileTop10Bean)profileTop10PO[i];
				Transform[] componentsInChildren = row.GetComponentsInChildren<Transform>();
				// GetComponentsInChildren walks the row and all its descendants. Children named
				// Cell0 to Cell5 receive time, level, right notes, combo, rate and score, in that
				// order.
				foreach (Transform cell in componentsInChildren)
				{
					if (cell.name.Equals("Cell0"))
					{
						cell.GetComponent<Text>().text = profileTop10Bean.PlayTime;
					}
					if (cell.name.Equals("Cell1"))
					{
						cell.GetComponent<Text>().text = profileTop10Bean.Level;
					}
					if (cell.name.Equals("Cell2"))
					{
						cell.GetComponent<Text>().text = profileTop10Bean.RightNote;
					}
					if (cell.name.Equals("Cell3"))
					{
						cell.GetComponent<Text>().text = profileTop10Bean.Combo;
					}
					if (cell.name.Equals("Cell4"))
					{
						cell.GetComponent<Text>().text = profileTop10Bean.RightRate;
					}
					if (cell.name.Equals("Cell5"))
					{
						cell.GetComponent<Text>().text = profileTop10Bean.Score;
					}
				}
			}
		}

		public void checkUpdate()
		{
			UmengManager.Event("profile_popup", "点击检查更新");
			InitApplication.Instance.checkedUpdateBool = true;
			// The delegate passed in opens the already-latest notice, and InitApplication decides
			// when it is invoked.
			InitApplication.Instance.checkUpdateVersion(false, delegate
			{
				isNewPopup();
			});
		}

		public void exitLogin()
		{
			UserHttp userHttp = new UserHttp();
			userHttp.logout(exitLoginCallBack);
		}

		public void showLevelAndScoreCallBack(bool status, string message)
		{
			if (status)
			{
				JsonData jsonData = JsonMapper.ToObject(message);
				// A total the server has no value for shows zero, with its unit suffix where it has one.
				levelAmountTextGameObject.GetComponent<Text>().text = jsonData["result"]["maxLevel"] == null ? "0" : jsonData["result"]["maxLevel"].ToString();
				scoreTextGameObject.GetComponent<Text>().text = jsonData["result"]["sumScore"] == null ? "0分" : jsonData["result"]["sumScore"].ToString() + "分";
				playTimesTextGameObject.GetComponent<Text>().text = jsonData["result"]["sumCount"] == null ? "0" : jsonData["result"]["sumCount"].ToString();
				noteAmountTextGameObject.GetComponent<Text>().text = jsonData["result"]["sumRightNote"] == null ? "0个" : jsonData["result"]["sumRightNote"].ToString() + "个";
			}
		}

		/// <summary>
		/// On success the cache is cleared before the active scene reloads, so the reloaded scene
		/// sees isLogin as false. A failed logout changes nothing.
		/// </summary>
		public void exitLoginCallBack(bool status, string message)
		{
			if (status)
			{
				CacheDataUser.Instance.removeUser();
				InitApplication.Instance.loginWxBool = true;
				SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
			}
		}

		public void isNewPopup()
		{
			// Only the buttons and the content are set, so the title stays as the prefab already
			// has it.
			MountConfirmPopup mountConfirmPopup = gameObject.GetComponent<PopupOpener>().popupPrefab.GetComponent<MountConfirmPopup>();
			mountConfirmPopup.yesShow = true;
			mountConfirmPopup.noShow = false;
			mountConfirmPopup.contentText = "已经是最新版本了。";
			gameObject.GetComponent<PopupOpener>().OpenPopup();
		}

		/// <summary>
		/// Hands the URL and callback to LoadImageManager and yields on what it returns. The
		/// callback is called from there.
		/// </summary>
		private IEnumerator setHeadImage(string imgUrl, Action<Texture2D> callback)
		{
			yield return LoadImageManager.instance.LoadImage(imgUrl, callback);
		}

		/// <summary>
		/// Saves report type 1 for the current member so the choice outlives the popup, then
		/// records the index and refreshes the report.
		/// </summary>
		public void ChangeBox1()
		{
			CacheUserParameter.Instance.setProfileShowReportType(1);
			optionBoxIndex = 1;
			initProfileReport();
		}

		/// <summary>
		/// The second option writes profileShowReportType, the key ChangeBox1 writes.
		/// </summary>
		public void ChangeBox2()
		{
			CacheUserParameter.Instance.setProfileShowReportType(2);
			optionBoxIndex = 2;
			initProfileReport();
		}

		private void initProfileReport()
		{
			Debug.Log("切换个人统计报表");
		}
	}
}
