using UnityEngine;

/// <summary>
/// Something a mission does at a point of its life (unlocked, selected, completed, a building
/// under construction). It sits on a child of its Mission, which links itself to it on Start.
/// </summary>
public abstract class MissionBehavior : Recieves_Callback {

	protected Mission linkedMission;

	public Mission LinkedMission {
		get { return linkedMission; }
	}

	public void InitializeMissionBehavior(int missionID, Mission m) {
		linkedMission = m;
	}

	/// <summary>
	/// Runs the behavior; the base does nothing.
	/// </summary>
	public virtual void DoBehavior() {
	}

	public override void OnCallback() {
	}

	public override void OnCallback(int playerChoice) {
	}
}
