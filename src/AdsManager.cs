using UnityEngine;
using System;

public class AdsManager
{
	// ValdeFen installer name on Android devices	
	public const string VALDEFEN_INSTALLER = "com.valdefen.android";
	// singleton instance
	public static AdsManager instance;
	// define a callback and a failback
	protected Action OnAdsCompleteCallback;
	protected Action OnAdsLoadFailCallback;

	protected static string packageName = string.Empty;
	protected static string installerName = string.Empty;
	protected static string dp = string.Empty;

	public string GetPackageName()
	{
		return packageName;
	}
	
	public string GetInstallerName()
	{
		return installerName;
	}

	public virtual void Initialize()
	{
	}
	
	public static void Setup()
	{
		// Later calls keep the first instance and do not call Initialize again.
		if(instance != null)
			return;

		// This check also fills packageName, installerName and dp, so the getters return empty
		// strings until Setup has run.
		if(CheckValdeFenService())
		{
			instance = new ValdeFenAdsManager();
		}
		else
		{
			instance = new UnityAdsManager();
		}
		
		if(instance != null)
			instance.Initialize();
	}

	// helper function to get the installer name
	private static bool CheckValdeFenService()
	{
		AndroidJavaClass jc 	= new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo 	= jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject pm 	= jo.Call<AndroidJavaObject>("getPackageManager");
		
		packageName = jo.Call<string>("getPackageName");
		
		// Call method of android.content.pm.PackageManager
		// getInstallerPackageName(String packageName)
		// retrieve he package name of the application that installed a package.
		
		installerName = pm.Call<string>("getInstallerPackageName", packageName);
		// An empty installer usually means the game was not installed through a store, so the
		// store app being present on the device is enough to pick its ads.
		if(installerName == null || installerName.Length == 0)
		{
			try
			{
				AndroidJavaObject packageInfo = 
					pm.Call<AndroidJavaObject>("getPackageInfo", VALDEFEN_INSTALLER, 0);
				// No exception means this package is installed, so it qualifies.
				if(packageInfo != null)
				{
					installerName = VALDEFEN_INSTALLER;
				}
				else
				{
					// A null result counts the same as the package not being installed.
					installerName = string.Empty;
				}
			}
			catch(Exception e)
			{
				// Exception means the package isn't installed so it can't qualify.
				installerName = string.Empty;
			}
		}
		
		
		AndroidJavaClass juri = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject uri = juri.CallStatic<AndroidJavaObject>("parse", "content://com.valdefen.android.provider.propertyprovider/dp");
		AndroidJavaObject cursor = null;
		// This default stays in place when the provider is absent, the query throws, or the cursor
		// holds no rows.
		dp = "wildgames"; 
		string[] projection =  new string[] {"dp"};
	
		try
		{
			AndroidJavaObject contentResolver = jo.Call<AndroidJavaObject>("getContentResolver");
			cursor = contentResolver.Call<AndroidJavaObject>("query", uri, projection, null, null, null);
			
			if((cursor != null) && cursor.Call<bool>("moveToFirst"))
			{
				// Index 0 is the "dp" column, since the projection asks for that column only.
				dp = cursor.Call<string>("getString", 0); // column index of dp
				Debug.Log("DP = " + dp);
			}
		}
		catch (Exception e)
		{
			Debug.Log("EXCEPTION!!!");
		}
	
		// check if valdefen is istalled
		return !string.IsNullOrEmpty(installerName);
	}

	public virtual void ShowFullscreenAds(Action OnAdsComplete, Action OnAdsLoadFail)
	{	
	}
	
	public virtual void HideFullscreenAds()
	{
	}
	
	public virtual void ShowBannerAds()
	{
	}
	
	public virtual void HideBannerAds()
	{
	}
	
	/// <summary>
	/// The base manager never has an ad ready; subclasses must override this to report one.
	/// </summary>
	public virtual bool IsAdReady()
	{
		return false;	
	}
}
