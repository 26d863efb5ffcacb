/*
 * Runs the song step of single-note practice, then hands over to SinglePlayController. StartButton
 * loads the current level's song. About once per second, FixedUpdate checks whether every measure
 * is drawn and Paragraph1 is empty; if so it pauses and opens a confirmation popup. Both skipping
 * and confirming go through unLoadClass, which enables SinglePlayController and disables this
 * component.
 */
using System.Collections.Generic;
using MelriTro.CacheData;
using MelriTro.DrawSymbol;
using LitJson;
using MelriTro.Home;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace MelriTro.Single{
    public class SingleSongController : SingleController{
        private int nodeIndex;
        public Animator animator;
        public Animator songCloseAnimation;

        public void StartButton(){
            animator.SetInteger("isSongTraining",1);
            initStart();
            nodeIndex = 0;
            if(!_commonParamsST.singleSongList.ContainsKey(CacheUserParameter.Instance.getSingleCurrentLevel()+"")){
            	return;
            }
			// The value must have the form name*path. For example, "songA*dir/x" gives the song
			// name songA and reads dir/x. Any other number of parts skips loading, but the close
			// button is still shown.
			string localValue = _commonParamsST.singleSongList[CacheUserParameter.Instance.getSingleCurrentLevel()+""];
			if(localValue.Split('*').Length == 2){
            	StartCoroutine(xmlRead(localValue.Split('*')[1]));
            	songNameLocal = localValue.Split('*')[0];
            	UmengManager.Event("single_song",songNameLocal+"_start");
			}
			songCloseAnimation.gameObject.SetActive(true);
        }

        private void closeButtonMoveUp(){
			songCloseAnimation.gameObject.SetActive(false);
        }
        
        private void FixedUpdate(){
			if(_commonParamsST.IsPause){//暂停
				return;
			}
			if(scoreList == null){//初始化未完成
				return;
			}
			// Inside FixedUpdate, Time.deltaTime equals the fixed timestep, so the counter drops
			// by one per second of game time.
			countDownTimer -= Time.deltaTime;//倒计时计数器
			if (countDownTimer <= 0) {
				countDownTimer = 1;
				if(nodeIndex >= scoreList.Count){
					if(GameObject.Find("Paragraph1").transform.childCount>0){
						return;
					}
					var mountConfirmPopup = GetComponent<PopupOpener>().confirmPrefab.GetComponent<MountConfirmPopup> ();
					mountConfirmPopup.yesShow = true;
                    mountConfirmPopup.noShow = false;
					mountConfirmPopup.titleText = "提示";
					mountConfirmPopup.contentText = "歌曲弹完了,感觉如何？\n我们继续练习吧。";
					GetComponent<PopupOpener>().callBack = mountConfirmPopupCallBack;
					GetComponent<PopupOpener> ().OpenComfirmPopup ();
					//是否结束
					_commonParamsST.IsPause = true;
				}
			}
			
			if(_commonParamsST.AddShow < maxAddShow){
				_commonParamsST.AddShow ++;
				// Each pass while AddShow is below maxAddShow queues one DrawMeasure 0.3 s later.
				// AddShow is raised now, even if that draw later finds nothing to do.
				this.Invoke ("DrawMeasure",0.3f);
			}
		}
		
		private void DrawMeasure(){
			if(GameObject.Find("Paragraph1") == null){//等待生成
				return;
			}
			if(nodeIndex >= scoreList.Count){
				return;
			}
			List<Measure> measureList = new List<Measure>();
			// nodeIndex advances only here, by one measure per call.
			measureList.Add(scoreList[nodeIndex++]);
			scoreNoteView.OnDrawMeasure(measureList);
        }

		private string songNameLocal="";
		
        public void songCloseClick(){
        	UmengManager.Event("single_song",songNameLocal+"_跳过");
            unLoadClass();
        }

        public void unLoadClass(){
			animator.SetInteger("isSongTraining",2);
			songCloseAnimation.SetInteger("isSongTraining",1);
			this.Invoke("closeButtonMoveUp",2);
			var sc = GetComponent<SinglePlayController>();   
			sc.enabled = true;  
			sc.StartButton();   
            GetComponent<SingleSongController>().enabled = false;
        }

        public void mountConfirmPopupCallBack(bool status, string value){
            unLoadClass();
        }

    }
}
