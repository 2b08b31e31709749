/*
 * Holds one mission's saved state and flags. SetData copies every field from another mission,
 * sharing the same progress array instead of cloning it.
 */
using System;

public class FSMission {
    public int missionID;
    public DateTime startedAt;
    public System.DateTime expiredAt;
    public bool completed, expired;
    public bool active;
    public object[] progress;

	public FSMission(){
	}
	public void SetData(FSMission m){
		this.missionID = m.missionID;
		this.startedAt = m.startedAt;
        this.expiredAt = m.expiredAt;
		this.completed = m.completed;
        this.expired = m.expired;
		this.active = m.active;
		this.progress = m.progress;
	}
}
