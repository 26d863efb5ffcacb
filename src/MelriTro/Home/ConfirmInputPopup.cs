using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MelriTro.Http;
using MelriTro.Util;

namespace MelriTro.Home
{
	/// <summary>
	/// Feedback input dialog. The public fields must be set before Start runs, because they are
	/// applied only once.
	/// </summary>
	public class ConfirmInputPopup : MonoBehaviour
	{
		[Header("页面控件设置")]
		public GameObject NoButton;

		public GameObject YesButton;

		public GameObject TitleText;

		public GameObject placeHolder;

		public Text inputText;

		[Header("参数设置")]
		public bool yesShow = true;

		public bool noShow = true;

		public string titleText = "输入内容";

		public string contentText = "请输入您的意见!";

		private void Start()
		{
			TitleText.GetComponent<Text>().text = titleText;
			placeHolder.GetComponent<Text>().text = contentText;
			if (yesShow)
			{
				YesButton.SetActive(value: true);
			}
			else
			{
				YesButton.SetActive(value: false);
			}
			if (noShow)
			{
				NoButton.SetActive(value: true);
			}
			else
			{
				NoButton.SetActive(value: false);
			}
			// When only one button is shown, it is moved to x = 0 to centre it.
			if (!yesShow || !noShow)
			{
				if (yesShow)
				{
					RectTransform component = YesButton.GetComponent<RectTransform>();
					Vector3 localPosition = component.localPosition;
					localPosition.x = 0f;
					component.localPosition = localPosition;
				}
				if (noShow)
				{
					RectTransform component2 = NoButton.GetComponent<RectTransform>();
					Vector3 localPosition2 = component2.localPosition;
					localPosition2.x = 0f;
					component2.localPosition = localPosition2;
				}
			}
		}

		/// <summary>
		/// Empty input opens a notice instead of sending. The notice settings are written on the
		/// shared prefab, so they carry over to the next opening.
		/// </summary>
		public void yesButtionClick()
		{
			string text = inputText.text;
			if (text == null || text.Equals(""))
			{
				MountConfirmPopup component = base.gameObject.GetComponent<PopupOpener>().popupPrefab.GetComponent<MountConfirmPopup>();
				base.gameObject.GetComponent<PopupOpener>().popupPrefab.GetComponent<Popup>().setIsPauseBool = false;
				component.yesShow = true;
				component.noShow = false;
				component.titleText = "提示";
				component.contentText = "你好像没有写内容哦。";
				base.gameObject.GetComponent<PopupOpener>().OpenPopup();
			}
			else
			{
				OtherHttp otherHttp = new OtherHttp();
				otherHttp.addFeedback(text, addFeedbackCallBack);
			}
		}

		public void addFeedbackCallBack(bool status, string message)
		{
			if (status)
			{
				MountConfirmPopup component = base.gameObject.GetComponent<PopupOpener>().popupPrefab.GetComponent<MountConfirmPopup>();
				base.gameObject.GetComponent<PopupOpener>().popupPrefab.GetComponent<Popup>().setIsPauseBool = false;
				component.yesShow = true;
				component.noShow = false;
				component.titleText = "提示";
				component.contentText = "感谢您的反馈！\n我们会认真研究你的建议。";
				base.gameObject.GetComponent<PopupOpener>().OpenPopup();
			}
			else
			{
				Debug.Log("提交失败" + message);
			}
			// This dialog closes after the reply whether it succeeded or failed. Only success
			// shows a thank-you notice.
			base.gameObject.GetComponent<Popup>().yesCloseCallBack();
		}
	}
}
