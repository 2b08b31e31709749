/*
 * Counts the incomplete missions found under the scene's mission manager and writes the count to a
 * label. With an empty types array, every incomplete mission counts. Otherwise only missions whose
 * type appears in the array count, each at most once.
 */
using UnityEngine;

public class MissionNumber : MonoBehaviour 
{
	public UILabel numberLabel;
	public Mission.MissionType[] types;
	private Manager_Mission missionManager;
	
	// Use this for initialization
	void Start () 
	{
		this.missionManager = (Manager_Mission)FindObjectOfType(typeof(Manager_Mission));
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void UpdateNumber()
	{
		// The manager is looked up again in case UpdateNumber runs before Start.
		if( this.missionManager == null )
			missionManager = (Manager_Mission)FindObjectOfType(typeof(Manager_Mission));
		
		Mission[] missions = this.missionManager.GetComponentsInChildren<Mission>();
		int count = 0;
		foreach( Mission m in missions )
		{
			if( !m.MyData.completed )
			{
				if( types.Length == 0 )
				{
					count++;
				} else
				{
					for( int i = 0; i < types.Length; i++ )	
					{
						if( m.missionType == types[i] )
						{
							count++;
							break;
						}
					}
				}
			}
		}
		numberLabel.text = count.ToString();
	}
}
