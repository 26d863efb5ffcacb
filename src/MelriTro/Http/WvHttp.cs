/*
 * Turns raw Post results into a success flag and a message. A null callback yields null, and _Post
 * then skips the call.
 */
using MelriTro.CacheData;
using LitJson;
using UnityEngine;
using System;

namespace MelriTro.Http{
   public class WvHttp{
       public Action<bool,string> wvCallBack(Action<bool,string> actionResult){
           if(actionResult==null)return null;
           return  (isError,message)=>{
               bool status = true;
               string returnMessage = message;
               if(isError){
				   status = false;
				   // An error text that contains the server's token message clears the stored
				   // token, so later Posts stop sending the header.
				   if(message.IndexOf("Token失效，请重新登录") > -1){
				   		CacheDataUser.Instance.setXAccessToken("");
				   }
               }else{
                   try{
                       JsonData jsonData = JsonMapper.ToObject(message);
                       // A missing success field or a non-JSON body throws. The exception is
                       // logged and reported as a failure carrying the raw body.
                       if(!(bool)jsonData["success"]){
					       status = false;
					       returnMessage = jsonData["message"]+"";
                       }
                   }catch(Exception e){
				       status = false;
				       Debug.LogError(e);
                   }
               }
               actionResult(status, returnMessage);
           };
       }
   }
}
