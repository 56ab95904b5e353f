/*
 * Returns a URL string. On Android it comes from the getURL method of a Java plugin's static
 * instance; on other platforms it is a fixed string.
 */
using UnityEngine;

public class UnityUrlPlugin {

	public static string getUrl(){           
            if ( Application.platform == RuntimePlatform.Android ){
					AndroidJavaClass plugin=new AndroidJavaClass("com.you.UnityUrlPlugin");
					AndroidJavaObject instance = plugin.CallStatic<AndroidJavaObject>("instance");
                    return  instance.Call<string>("getURL");
            }else{
                    return  "noithing";  
            } 
    }
}
