using UnityEngine;
using System;

/// <summary>
/// Scene loading and time helpers. Saved times are kept in UTC and turned back to local time when
/// read.
/// </summary>
public static class FSUtility {

	/// <summary>
	/// The index of the environment the player is in (0 street, 1 high school, 2 college, 3 pro),
	/// set by Manager_Game when an environment has loaded.
	/// </summary>
	public static int curLevel = 0;

	public static AsyncOperation LoadLevel(string scene){
		return Application.LoadLevelAsync(scene);
	}

	/// <summary>
	/// A time read back from the save has no kind; it was saved in UTC.
	/// </summary>
	public static DateTime ConvertToUTCTime(DateTime local){
		if(local.Kind == DateTimeKind.Local){
			return local.ToUniversalTime();
		}
		return DateTime.SpecifyKind(local, DateTimeKind.Utc);
	}

	public static DateTime ConvertToLocalTime(DateTime utc){
		if(utc.Kind == DateTimeKind.Local){
			return utc;
		}
		return DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime();
	}
}
