using System;

/// <summary>
/// Time keeping for the daily reward, which compares the saved session dates with now.
/// </summary>
public static class FSTimeKeeping {

	/// <summary>
	/// Moves the saved session dates a day back, as if a day had passed. A date never set stays
	/// unset.
	/// </summary>
	public static void Cheat_AddDay(){
		FSSave.Data.LastSession = DayEarlier(FSSave.Data.LastSession);
		FSSave.Data.LastRewardSession = DayEarlier(FSSave.Data.LastRewardSession);
	}

	static DateTime DayEarlier(DateTime date){
		if(date < DateTime.MinValue.AddDays(1)){
			return date;
		}
		return date.AddDays(-1);
	}
}
