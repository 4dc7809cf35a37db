/*
 * Detects a display notch on Android by reading the OS API level and the focused view's display
 * cutout through the Java bridge.
 */
using System;
using UnityEngine;

namespace Libs.UnityCore.Utils
{
	public static class DeviceUtils
	{
		public static bool IsIpad()
		{
			return false;
		}

		public static bool HasNotch()
		{
			// The API-level check comes first, and && short-circuits, so the cutout query runs
			// only on API 28 and above.
			return GetAndroidSDKLevel() >= 28 && AndroidHasNotch();
		}
		
		public static int GetAndroidSDKLevel()
		{
			// Reads the static int Build.VERSION.SDK_INT through raw JNI lookups.
			IntPtr clazz = AndroidJNI.FindClass("android/os/Build$VERSION");
			IntPtr fieldId = AndroidJNI.GetStaticFieldID(clazz, "SDK_INT", "I");
			int sdkLevel = AndroidJNI.GetStaticIntField(clazz, fieldId);
			Debug.Log("[GetAndroidSDKLevel] sdkLevel:" + sdkLevel);
			return sdkLevel;
		}
		
		public static bool AndroidHasNotch()
		{
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject window = currentActivity.Call<AndroidJavaObject>("getWindow");
			AndroidJavaObject view = window.Call<AndroidJavaObject>("getCurrentFocus");
			// The ?. chain turns a missing focused view, missing insets or absent cutout into a
			// top inset of 0. In each of those cases the method reports no notch.
			AndroidJavaObject windowInset = view?.Call<AndroidJavaObject>("getRootWindowInsets");
			AndroidJavaObject displayCutout = windowInset?.Call<AndroidJavaObject>("getDisplayCutout");
			int topInset = displayCutout == null ? 0 : displayCutout.Call<int>("getSafeInsetTop");

			Debug.Log("[AndroidHasNotch] " + topInset);

			return topInset > 0;
		}
	}
}
