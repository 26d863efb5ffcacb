/*
 * Lays out a message popup from its public fields in Start: it sets the title and content text,
 * shows or hides the Yes and No buttons, and centers the remaining button when only one is shown.
 * Callers set the fields on the prefab before it is opened, since Start reads them only once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelriTro.Home
{
	public class MountConfirmPopup : MonoBehaviour
	{
		[Header("页面控件设置")]
		public GameObject NoButton;

		public GameObject YesButton;

		public GameObject TitleText;

		public GameObject ContentText;

		[Header("参数设置")]
		public bool yesShow = true;

		public bool noShow = true;

		public string titleText = "确认";

		public string contentText = "";

		private void Start()
		{
			TitleText.GetComponent<Text>().text = titleText;
			ContentText.GetComponent<Text>().text = contentText;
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
			// For example, yesShow true and noShow false hides No and moves Yes to x = 0.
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
	}
}
