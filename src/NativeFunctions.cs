/*
 * Reads the app's display name and version name from Android through JNI and caches them in static
 * strings. The first getter call that finds its value empty fetches both values at once. The user
 * language is only returned as stored.
 */
using UnityEngine;

public static class NativeFunctions
{
    static string bundle = string.Empty;
    static string app = string.Empty;
    static string userLang = string.Empty;

    public static string GetBundleVersion()
    {
		// Because the fetch runs while the value stays empty, an app whose version name is empty
		// queries Android again on every call.
		if(bundle == string.Empty && string.IsNullOrEmpty(bundle))
		{
			FetchAndroidInfos();
		}
        
		return bundle;
    }

    public static string GetApplicationName()
    {
        if (app == string.Empty && string.IsNullOrEmpty(app))
        {
			FetchAndroidInfos();
        }

        return app;
    }

    public static string GetUserLanguage()
    {
		// The branch is empty, so this returns the initial empty string.
		if (userLang == string.Empty)
		{
		}
        return userLang;
    }

	static void FetchAndroidInfos()
	{
		// Each JNI reference is released by its using block. The package name from the application
		// context is the key for both package manager queries below.
		using (AndroidJavaClass   jUnityPlayer  = new AndroidJavaClass   ("com.unity3d.player.UnityPlayer"                    ))
		using (AndroidJavaObject  jActivity     = jUnityPlayer .GetStatic<AndroidJavaObject>("currentActivity"                ))
		using (AndroidJavaObject  jContext      = jActivity    .Call<AndroidJavaObject>("getApplicationContext"               ))
		{
			string packageName = jContext.Call<string>("getPackageName", new object[0]);
			
			using (AndroidJavaObject jPackageManager = jActivity.Call<AndroidJavaObject>("getPackageManager", new object[0]))
			{
				// Flag 0 asks for the default application info, and its label is turned into a
				// plain string.
				using(
				var appInfo = jPackageManager.Call<AndroidJavaObject>  ("getApplicationInfo", packageName, 0)
				)
				using(AndroidJavaObject appInfoLabel = jPackageManager.Call<AndroidJavaObject>("getApplicationLabel", appInfo))
				{
					app = appInfoLabel.Call<string>("toString");
				}
				
				using (AndroidJavaObject jPackageInfo = jPackageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0))
				{
					bundle = jPackageInfo.Get<string>("versionName");
				}
			}
		}
	}
}
