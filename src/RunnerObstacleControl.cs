/*
 * Spawns one hallway at a time: while this object's position is inside spawnTrigger, a random
 * HallPrefab's three lane arrays are placed at the matching spawn points, grounded by raycast, and
 * sorted into coin, obstacle and ramp lists. Once the object is inside killTrigger, all three
 * lists are destroyed and curOffset returns to 0, which allows the next spawn. Every frame it
 * polls each spawned RunnerObstacle's Touched flag, plays hit effects and reports obstacles and
 * coins to the Minigame_Runner found in Start.
 */
using UnityEngine;
using System.Collections;

public class RunnerObstacleControl : MonoBehaviour
{
	public GameObject coinPrefab;
	public Transform[] spawns_lane0;
	public Transform[] spawns_lane1;
	public Transform[] spawns_lane2;
	
	public Collider spawnTrigger;
	public Collider killTrigger;

	public RunnerController target;
	
	public GameObject[] hallPrefabs;
	private int curOffset = 0;
	private Minigame_Runner game;
	private int myIdTag = 0;
	private static int idTag = 0;
	
	private ArrayList obstacles = new ArrayList();
	private ArrayList coins = new ArrayList();
	private ArrayList ramps = new ArrayList();
	
	private Vector3 spawnPos = new Vector3();
	private int groundLayer = 13;
	// Use this for initialization
	void Start ()
	{
		myIdTag = idTag;
		idTag++;
		
		// Takes the first Minigame_Runner with both tube and player set; if none qualifies, game
		// stays null.
		Minigame_Runner[] minigames = (Minigame_Runner[]) FindObjectsOfType(typeof(Minigame_Runner));
		foreach(Minigame_Runner m in minigames){
			if(m.tube && m.player){//this is the one.
				game = m;
				break;
			}
		}
	}
	
	/// <summary>
	/// Prefabs are matched to spawn points by index, so objects needs at least as many entries as
	/// spawns; null entries leave that point empty.
	/// </summary>
	void SpawnLane(Transform[] spawns, GameObject[] objects){
		// After the loop curOffset equals spawns.Length, and Update spawns again only while it is
		// 0.
		curOffset = 0;
		//spawn it
		foreach(Transform t in spawns){
			if(objects[curOffset] != null)
			{
				spawnPos = t.position;
				GameObject spawned = Instantiate(objects[curOffset], spawnPos, Quaternion.identity);
				
				//place spawns on the ground
				spawnPos.y += 2;
				RaycastHit hit;
				Physics.Raycast(spawnPos, -Vector3.up, out hit, 100, 1 << groundLayer);
				spawned.transform.position = hit.point;
				spawned.transform.up = hit.normal;
				// Parented under this object's parent, so the spawned objects move with it.
				spawned.transform.parent = transform.parent;
				RunnerObstacle o = spawned.GetComponent<RunnerObstacle>();
				
				// Objects with a RunnerObstacle are coins or obstacles; anything else is tracked
				// as a ramp.
				if(o != null)
				{
					o.target = target;
					if(o.isCoin)
					{
						coins.Add(spawned);
					}else
					{
						obstacles.Add(spawned);
					}
				}else
				{
					ramps.Add(spawned);
				}
			}
			
			curOffset++;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{	
		//Spawn at correct distance
		if(curOffset == 0 && spawnTrigger.bounds.Contains(transform.position))
		{
			//Choose a Hallway
			int hallIndex = Random.Range(0,hallPrefabs.Length);
			GameObject[] lane0 = hallPrefabs[hallIndex].GetComponent<HallPrefab>().leftSide;
			GameObject[] lane1 = hallPrefabs[hallIndex].GetComponent<HallPrefab>().center;
			GameObject[] lane2 = hallPrefabs[hallIndex].GetComponent<HallPrefab>().rightSide;
			
			SpawnLane(spawns_lane0, lane0);
			SpawnLane(spawns_lane1, lane1);
			SpawnLane(spawns_lane2, lane2);
			
		}//Destroy some objects
		else if(killTrigger.bounds.Contains(transform.position))
		{
			foreach(GameObject g in obstacles){
				Destroy(g);
			}
			obstacles.Clear();
			foreach(GameObject g in coins){
				Destroy(g);
			}
			coins.Clear();
			foreach(GameObject g in ramps){
				Destroy(g);
			}
			ramps.Clear();
			curOffset = 0;
		}
		
		
		//Check for obstacles that are touched
		if(obstacles.Count > 0)
		{
			foreach(GameObject g in obstacles){
				RunnerObstacle o = g.GetComponent<RunnerObstacle>();
				// Disabling a reported obstacle makes each hit count once.
				if(o.enabled){
					if(o.Touched){
						HitEffects(o);
						game.HitObstacle(o);
						o.enabled = false;
					}
				}
			}
		}
		//Check for coins touched
		if(coins.Count > 0)
		{
			foreach(GameObject g in coins){
				RunnerObstacle o = g.GetComponent<RunnerObstacle>();
				// A collected coin is deactivated, which both hides it and skips it on later
				// frames.
				if(g.active){
					if(o.Touched){
						HitEffects(o);
						g.SetActiveRecursively(false);
						game.ScoreCoin();
					}
				}
				
			}
		}
	}
	
	/// <summary>
	/// Plays the hit sound through this object's AudioSource, spawns the particle at the collider's
	/// center, then makes every child Rigidbody dynamic and pushes it with hitForce.
	/// </summary>
	void HitEffects(RunnerObstacle o)
	{
		//SFX
		if(GetComponent<AudioSource>() && o.hitSound)
		{
			GetComponent<AudioSource>().PlayOneShot(o.hitSound);
		}
		
		//Particle Effects
		if(o.hitParticle){
			ParticleSystem ps = (ParticleSystem) Instantiate(o.hitParticle, 
				o.GetComponent<Collider>().bounds.center, o.hitParticle.transform.localRotation);
			ps.Play();
		}
		
		//Physics
		Rigidbody[] bodies = o.GetComponentsInChildren<Rigidbody>();
		for(int i = 0; i < bodies.Length; i++){
			bodies[i].isKinematic = false;
			bodies[i].AddForce(o.hitForce);
		}
	}
	
	/// <summary>
	/// Clears only the obstacle and coin lists; ramps and curOffset are left as they are.
	/// </summary>
	public void Reset()
	{
		foreach(GameObject g in obstacles){
			Destroy (g);
		}
		foreach(GameObject g in coins){
			Destroy (g);	
		}
		obstacles.Clear();
		coins.Clear();
	}
}
