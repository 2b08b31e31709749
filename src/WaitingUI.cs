using UnityEngine;
using System.Collections;

/// <summary>
/// Waits for a reply on behalf of a caller. If EndWait has not come within the timeout, the caller
/// is told through OnCallback().
/// </summary>
public static class WaitingUI {

	private static Recieves_Callback waitingCaller;
	private static Coroutine waitRoutine;

	/// <summary>
	/// A wait already running is ended first, so only the latest one can time out.
	/// </summary>
	public static void StartWait(Recieves_Callback caller, float timeout){
		EndWait();
		waitingCaller = caller;
		waitRoutine = caller.StartCoroutine(Wait(timeout));
	}

	public static void EndWait(){
		if(waitingCaller != null){
			waitingCaller.StopCoroutine(waitRoutine);
		}
		waitingCaller = null;
		waitRoutine = null;
	}

	static IEnumerator Wait(float timeout){
		yield return new WaitForSeconds(timeout);
		Recieves_Callback caller = waitingCaller;
		waitingCaller = null;
		waitRoutine = null;
		caller.OnCallback();
	}
}
