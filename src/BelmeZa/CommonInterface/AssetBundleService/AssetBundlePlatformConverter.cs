/*
 * Maps Unity's runtime platform to the platform its asset bundles are built for, and turns that
 * bundle platform into a lowercase name.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace BelmeZa.CommonInterface.AssetBundleService {
    public static class AssetBundlePlatformConverter {
		/// <summary>
		/// Editor and player entries share one target, so WindowsEditor and WindowsPlayer both give
		/// StandaloneWindows, and OSXEditor and OSXPlayer both give StandaloneOSXUniversal.
		/// </summary>
		private static readonly Dictionary<RuntimePlatform, AssetBundlePlatform> MAP = new Dictionary<RuntimePlatform, AssetBundlePlatform>()
	    {
			{RuntimePlatform.WindowsEditor, 			AssetBundlePlatform.StandaloneWindows},		
			{RuntimePlatform.WindowsPlayer, 			AssetBundlePlatform.StandaloneWindows},		
			
			{RuntimePlatform.OSXPlayer, 					AssetBundlePlatform.StandaloneOSXUniversal},
			{RuntimePlatform.OSXEditor, 					AssetBundlePlatform.StandaloneOSXUniversal},
			
			{RuntimePlatform.OSXWebPlayer, 				AssetBundlePlatform.WebPlayer},	
			{RuntimePlatform.WindowsWebPlayer, 		AssetBundlePlatform.WebPlayer},			
			
			{RuntimePlatform.IPhonePlayer, 				AssetBundlePlatform.iOS},	
			{RuntimePlatform.Android, 						AssetBundlePlatform.Android},
			
			{RuntimePlatform.WebGLPlayer, 				AssetBundlePlatform.WebGL},				
			{RuntimePlatform.PS4, 								AssetBundlePlatform.PS4},	
			{RuntimePlatform.XboxOne, 						AssetBundlePlatform.XboxOne},	
		};	   
	   
		
		public static AssetBundlePlatform ToAssetBundlePlatform(this RuntimePlatform aPlatform)
		{
			AssetBundlePlatform platform;
			if (MAP.TryGetValue(aPlatform, out platform))
			{
				return platform;
			}
			
			// Any runtime platform missing from the table throws here instead of getting a default
			// target.
			throw new PlatformNotSupportedException(string.Format("{0} -- Unsupported platform: {1}", typeof(AssetBundlePlatformConverter), aPlatform));
		}
		
		
		public static string ToLower(this AssetBundlePlatform aPlatform)
		{
			// Uses the enum member name, so StandaloneOSXUniversal becomes standaloneosxuniversal
			// and iOS becomes ios.
			var name = aPlatform.ToString().ToLower();
			return name;
		}
    }  
}
