/*
 * Runs a feedback input popup. Start applies the title and placeholder text and shows or hides the
 * two buttons, yesButtionClick checks the typed text and sends it, and the callback reports the
 * result. Replies are shown by setting fields on the MountConfirmPopup of the PopupOpener's prefab
 * and then opening it, so the new instance's Start reads those values. The public fields here are
 * read once in Start, so they must be set before it runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MelriTro.Http;
using MelriTro.Util;

namespace MelriTro.Home
{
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
				YesButton.SetActive(true);
			}
			else
			{
				YesButton.SetActive(false);
			}
			if (noShow)
			{
				NoButton.SetActive(true);
			}
			else
			{
				NoButton.SetActive(false);
			}
			// When exactly one button stays visible it is moved to x = 0 so it sits centered. With
			// both visible, or both hidden, nothing moves.
			if (!yesShow || !noShow)
			{
				if (yesShow)
				{
					RectTransform rectTransform = YesButton.GetComponent<RectTransform>();
					Vector3 localPosition = rectTransform.localPosition;
					localPosition.x = 0f;
					rectTransform.localPosition = localPosition;
				}
				if (noShow)
				{
					RectTransform rectTransform = NoButton.GetComponent<RectTransform>();
					Vector3 localPosition = rectTransform.localPosition;
					localPosition.x = 0f;
					rectTransform.localPosition = localPosition;
				}
			}
		}

		public void yesButtionClick()
		{
			string text = inputText.text;
			// An empty input opens a single-button notice instead of sending, after setIsPauseBool
			// is set false on the prefab.
			if (text == null || text.Equals(""))
			{
				MountConfirmPopup mountConfirmPopup = gameObject.GetComponent<PopupOpener>().popupPrefab.GetComponent<MountConfirmPopup>();
				gameObject.GetComponent<PopupOpener>().popupPrefab.GetComponent<Popup>().setIsPauseBool = false;
				mountConfirmPopup.yesShow = true;
				mountConfirmPopup.noShow = false;
				mountConfirmPopup.titleText = "提示";
				mountConfirmPopup.contentText = "你好像没有写内容哦。";
				gameObject.GetComponent<PopupOpener>().OpenPopup();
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
				MountConfirmPopup mountConfirmPopup = gameObject.GetComponent<PopupOpener>().popupPrefab.GetComponent<MountConfirmPopup>();
				gameObject.GetComponent<PopupOpener>().popupPrefab.GetComponent<Popup>().setIsPauseBool = false;
				mountConfirmPopup.yesShow = true;
				mountConfirmPopup.noShow = false;
				mountConfirmPopup.titleText = "提示";
				mountConfirmPopup.contentText = "感谢您的反馈！\n我们会认真研究你的建议。";
				gameObject.GetComponent<PopupOpener>().OpenPopup();
			}
			else
			{
				Debug.Log("提交失败" + message);
			}
			// Runs after either outcome, so this input popup closes whether or not the send
			// succeeded.
			gameObject.GetComponent<Popup>().yesCloseCallBack();
		}
	}
}
