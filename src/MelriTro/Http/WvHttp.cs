using MelriTro.CacheData;
using LitJson;
using UnityEngine;
using System;

namespace MelriTro.Http{
   public class WvHttp{
       public Action<bool,string> wvCallBack(Action<bool,string> actionResult){
           if(actionResult==null)return null;
           return  (status2,message2)=>{
               bool status = true;
               string returnMessage = message2;
               if(status2){
				   status = false;
				   if(message2.IndexOf("Token失效，请重新登录") > -1){
				   		CacheDataUser.Instance.setXAccessToken("");
				   }
               }else{
                   try{
                       JsonData jsonData = JsonMapper.ToObject(message2);
                       if(!(bool)jsonData["success"]){
					       status = false;
					       returnMessage = jsonData["message"]+"";
                       }
                   }catch(System.Exception e){
				       status = false;
				       Debug.LogError(e);
                   }
               }
               actionResult(status, returnMessage);
           };
       }
   }
}
