/*
 * Lets the player pick one visible part per court category and remembers each pick in a
 * string-keyed bank loaded from FSSave for dataID. Awake runs SetAllParts, which shows only the
 * stored part in every category and hides the rest, falling back to the first part and saving when
 * nothing valid is stored. BuildPartEditor must run before DemoPart, DemoPartReset, EditPart or
 * GetParts, because it sets editIndex and the parts array they all read. Showing and hiding work
 * by toggling colliders, renderers, lights and UILabels under a part rather than deactivating its
 * GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CourtEditor : MonoBehaviour {		
	
	// Attributes
	public int mainCamID;
	public int netCamID;
	public int groundCamID;
	public int benchCamID;
	public int fenceCamID;
	public int fountainCamID = 22;
	public int scoreboardCamID;
	public int lightsCamID;
	
	public int ballCamID;
	public int backboardCamID;
	
	public float blendTime;
	
	public int dataID;
	public string courtName = "street";	
	
	public EditorPart[] backboards;
	public EditorPart[] benches;
	public EditorPart[] court_lines;
	public EditorPart[] grounds;
	public EditorPart[] fences;
	public EditorPart[] fountains;
	public EditorPart[] hoops;
	public EditorPart[] lights;
	public EditorPart[] nets;
	public EditorPart[] scoreboards;
	public EditorPart[] water;
	
	// Balls that the user is able to select
	public EditorPart[] balls;
	
	private EditorPart[] parts;
	
	/// <summary>
	/// Keys are PartCategory member names from ToString and values are partIDs, so renaming an enum
	/// member changes which stored entry a category reads.
	/// </summary>
	private Dictionary<string, string> currentPartBank;
	
	public enum PartCategory {
			BACKBOARD = 0,  			
			BENCH,
			COURT,
			FENCE,
			FOUNTAINS,
			LIGHTS,
			NET,
			SCOREBOARD,
			WATER,
			HOOPS,
			COURT_LINES,
		BALLS,
		MAX
	};  
	
	/// <summary>
	/// Category chosen by the last BuildPartEditor call; DemoPart, DemoPartReset and EditPart cast
	/// it back to PartCategory to build the bank key.
	/// </summary>
	private int editIndex;
	private string baseName;
	private string lastPartID = string.Empty;
	
	private int selectedBall;
	
	private GameCam cam;
		
	// Temp stuff
	public int instanceID;
	
	/// <summary>
	/// Example: the bank has no "FENCE" key and fences is [A, B], so A is recorded and saved, then
	/// A is shown and B hidden. If the bank holds an ID that matches no part, the loop hides every
	/// part, and the block after it shows the first part and overwrites the bank entry.
	/// </summary>
	private void SetParts(EditorPart[] courtParts, PartCategory partCatagory) {
		
		// Keep track of the active ball
		string activePart = string.Empty;
		
		if(currentPartBank.ContainsKey(partCatagory.ToString())) {
			activePart = currentPartBank[partCatagory.ToString()];
		}
		else {
			if(courtParts.Length >= 1) {
				activePart = courtParts[0].partID;
				currentPartBank.Add(partCatagory.ToString(), activePart);
				FSSave.Save();
			}
		}

		// Reached only for an empty category with no stored entry, so its parts' visibility is
		// left as it is.
		if(activePart == null || activePart == string.Empty) {
			// This has no parts
			return;		
		}

		// Set the active ball, turn off the non-active balls. We'll assume this was a valid ball!
		bool foundValid = false;
		
		for(int i = 0; i < courtParts.Length; i++) {
			if(courtParts[i].partID.Equals(activePart)) {
				foundValid = true;
				EnablePart(courtParts[i], true);
			}
			else {
				EnablePart(courtParts[i], false);
			}
		}		
		
		if(!foundValid) {
			
			if(courtParts.Length >= 1) {
				activePart = courtParts[0].partID;
				EnablePart(courtParts[0], true);
				
				currentPartBank[partCatagory.ToString()] = activePart;
				FSSave.Save();
			}
			
		}		
	}
	
	public void SetAllParts() {
		// The bank is fetched again on every call, so changes made through FSSave elsewhere are
		// picked up here.
		currentPartBank = FSSave.GetPartBank(dataID);
			
		SetParts(backboards, PartCategory.BACKBOARD);
		SetParts(benches, PartCategory.BENCH);
		SetParts(grounds, PartCategory.COURT);
		SetParts(fences, PartCategory.FENCE);
		SetParts(fountains, PartCategory.FOUNTAINS);
		SetParts(lights, PartCategory.LIGHTS);
		SetParts(nets, PartCategory.NET);
		SetParts(scoreboards, PartCategory.SCOREBOARD);
		SetParts(water, PartCategory.WATER);		
		SetParts(hoops, PartCategory.HOOPS);		
		SetParts(court_lines, PartCategory.COURT_LINES);				
		SetParts(balls, PartCategory.BALLS);
	}
	
	void Awake() {
		// Set the proper parts
		SetAllParts();
	}

	// Use this for initialization
	void Start () {			
		instanceID = gameObject.GetInstanceID();
		enabled = false;
		
		cam = (GameCam)FindObjectOfType(typeof(GameCam));
	}
	
	public void Deactivate() {
		enabled = false;
	}
	
	/// <summary>
	/// For some categories the name depends on FSUtility.curLevel: BENCH at level 2 gives
	/// "bench2_", while COURT at level 0 keeps "court" because only levels 1 and 2 have cases. An
	/// unknown ID logs a message and sets baseName to "NONE", but parts keeps whatever array the
	/// previous call set.
	/// </summary>
	public void BuildPartEditor(int partID) {		
		
		editIndex = partID;
		baseName = "NONE";
		int level = FSUtility.curLevel;
		
		switch (partID) {
			case (int)PartCategory.BACKBOARD:
			parts = backboards;
			baseName = "backboard";
			break;

		case (int)PartCategory.BENCH:
			parts = benches;
			baseName = "bench";
			switch(level) {
				case 0:
				baseName = "bench0_";
				break;
				case 1:
				baseName = "bench1_";
				break;
				case 2:
				baseName = "bench2_";
				break;
				case 3:
				baseName = "bench3_";
				break;
			}
			break;

		case (int)PartCategory.COURT:
			parts = grounds;
			baseName = "court";
			switch(level) {
				case 1:
				baseName = "court1_";
				break;
				case 2:
				baseName = "court2_";
				break;
			}
			break;

		case (int)PartCategory.FENCE:
			parts = fences;
			baseName = "fence";
			break;

		case (int)PartCategory.FOUNTAINS:
			parts = fountains;
			baseName = "fountain";
			break;

		case (int)PartCategory.LIGHTS:
			parts = lights;
			baseName = "light";
			break;

		case (int)PartCategory.NET:
			parts = nets;
			baseName = "net";
			break;

		case (int)PartCategory.SCOREBOARD:
			parts = scoreboards;
			baseName = "scoreboard";
			switch(level) {
				case 1:
				baseName = "scoreboard1_";
				break;
				case 2:
				baseName = "scoreboard2_";
				break;
			}
			break;

		case (int)PartCategory.WATER:
			parts = water;
			baseName = "water";
			break;
			
		case (int)PartCategory.HOOPS:
			parts = hoops;
			baseName = "hoops";
			switch(level) {
				case 1:
				baseName = "hoops1_";
				break;
			}
			break;
			
		case (int)PartCategory.COURT_LINES:
			parts = court_lines;
			baseName = "courtlines";
			break;
			
		case (int)PartCategory.BALLS:
			parts = balls;
			baseName = "ball";
			break;
			
		default:
			Debug.Log("Invalid part editor ID!");
			break;
		}
		
		// Clearing this lets the next EditPart call go ahead whatever ID it is given.
		lastPartID = string.Empty;		
	}
	
	/// <summary>
	/// Sets only baseName, using the plain names without level suffixes; parts and editIndex are
	/// left unchanged.
	/// </summary>
	public void DetermineBaseName(int partID) {

		baseName = "NONE";

		switch (partID) {
			case (int)PartCategory.BACKBOARD:									
			baseName = "backboard";
			break;
			
		case (int)PartCategory.BENCH:			
			baseName = "bench";
			break;

		case (int)PartCategory.COURT:			
			baseName = "court";
			break;

		case (int)PartCategory.FENCE:			
			baseName = "fence";
			break;

		case (int)PartCategory.FOUNTAINS:			
			baseName = "fountain";
			break;

		case (int)PartCategory.LIGHTS:			
			baseName = "light";
			break;

		case (int)PartCategory.NET:			
			baseName = "net";
			break;

		case (int)PartCategory.SCOREBOARD:			
			baseName = "scoreboard";
			break;

		case (int)PartCategory.WATER:
			baseName = "water";
			break;
			
		case (int)PartCategory.HOOPS:			
			baseName = "hoops";
			break;
			
		case (int)PartCategory.COURT_LINES:			
			baseName = "courtlines";
			break;
			
		case (int)PartCategory.BALLS:			
			baseName = "ball";
			break;
			
		default:
			Debug.Log("Invalid part editor ID!");
			break;
		}
	}
	
	void EnablePart(int partIndex, EditorPart[] partList, bool enabled) {
		EnableGroup(partList[partIndex], enabled);
	}
	
	/// <summary>
	/// Searches only the current parts array, so this depends on BuildPartEditor, and every part
	/// whose ID matches is toggled.
	/// </summary>
	void EnablePart(string partID, bool enabled) {
		foreach(EditorPart part in parts) {			
			if(part.partID.Equals(partID)) {
				EnablePart(part, enabled);				
			}
		}		
	}	
	
	void EnablePart(EditorPart part, bool enabled) {
		EnableGroup(part, enabled);
	}	
	
	void EnableSingle(int index, bool enabled) {		
		if(parts[index].GetComponent<Collider>()) {
			parts[index].GetComponent<Collider>().enabled = enabled;
		}
		parts[index].GetComponent<Renderer>().enabled = enabled;
		
		if(parts[index].GetComponent<Light>()) {
			parts[index].GetComponent<Light>().enabled = enabled;
		}
	}
	
	/// <summary>
	/// GetComponentsInChildren includes the part's own object, so the root and all descendants are
	/// affected; scripts on them keep running.
	/// </summary>
	void EnableGroup(EditorPart part, bool enabled) {
			
		Collider[] cols = part.gameObject.GetComponentsInChildren<Collider>();
        Renderer[] rends = part.gameObject.GetComponentsInChildren<Renderer>();
		Light[] lights = part.gameObject.GetComponentsInChildren<Light>();
		UILabel[] labels = part.gameObject.GetComponentsInChildren<UILabel>();
		
		// Special cases
		if(part.GetComponent<EditorPart>().category != PartCategory.BALLS && cols.Length > 0) {
			foreach(Collider col in cols) {
				col.enabled = enabled;
			}
		}
		
		if(rends.Length > 0) {
			foreach(Renderer rend in rends) {
				rend.enabled = enabled;
			}
		}
		
		if(lights.Length > 0) {
			foreach(Light light in lights) {
				light.enabled = enabled;
			}
		}		
		
		if(labels.Length > 0) {
			foreach(UILabel label in labels) {
				label.enabled = enabled;
			}
		}
	}
		
	/// <summary>
	/// Previews newPart without changing the bank, and DemoPartReset undoes the preview. The
	/// indexer throws KeyNotFoundException if SetAllParts never stored an entry for this category,
	/// which happens when the category had no parts.
	/// </summary>
	public void DemoPart(EditorPart newPart) {		
		// Disable the current partID
		EnablePart(currentPartBank[((PartCategory)editIndex).ToString()], false);
		EnablePart(newPart, true);
	}
	
	public void DemoPartReset(EditorPart deadPart) {	
		EnablePart(currentPartBank[((PartCategory)editIndex).ToString()], true);
		EnablePart(deadPart, false);
	}
	
	/// <summary>
	/// Commits the choice: it hides the stored part, shows the new one, records its ID for the
	/// category and saves.
	/// </summary>
	public void EditPart(string partID) {

		// Only do work if we have a new partID
		if(partID.Equals(lastPartID)) {
			return;
		}
		
		// Disable the current partID
		EnablePart(currentPartBank[((PartCategory)editIndex).ToString()], false);
		EnablePart(partID, true);
		
		currentPartBank[((PartCategory)editIndex).ToString()] = partID;
		
		// Save the game after each edit
		FSSave.Save();
	}
	
	public string GetBaseName() {
		return baseName;
	}
	
	public EditorPart[] GetParts() {
		return parts;
	}
	
	/// <summary>
	/// Returns the ball whose partID matches the stored BALLS entry, otherwise the first ball, or
	/// null when there are none. The lookup relies on SetAllParts having added the BALLS key, which
	/// it does whenever balls is not empty.
	/// </summary>
	public GameObject GetSelectedBall() {
		if(balls.Length > 0) {
			// See if the selected gameobject is == to what the user has on
			
			for(int i = 0; i < balls.Length; i++) {
         		if(balls[i].GetComponent<EditorPart>().partID.Equals(currentPartBank[PartCategory.BALLS.ToString()])) {
					return balls[i].gameObject;
				}
			}
			
			// Just return the 1st one!
			return balls[0].gameObject;
		}
		
		return null;
	}
	
	// Check to see if the player has completed each preview object
	public bool CheckCategoryComplete(PartCategory id) {
		EditorPart[] categoryParts = null;
		
		switch (id) {
			case (PartCategory.BACKBOARD):
			categoryParts = backboards;
			break;
			
		case (PartCategory.BENCH):			
			categoryParts = benches;
			break;

		case (PartCategory.COURT_LINES):
			categoryParts = court_lines;
			break;

		case (PartCategory.COURT):
			categoryParts = grounds;
			break;

		case (PartCategory.FENCE):
			categoryParts = fences;
			break;

		case (PartCategory.FOUNTAINS):
			categoryParts = fountains;
			break;

		case (PartCategory.HOOPS):
			categoryParts = hoops;
			break;

		case (PartCategory.LIGHTS):
			categoryParts = lights;
			break;

		case (PartCategory.NET):
			categoryParts = nets;
			break;

		case (PartCategory.SCOREBOARD):
			categoryParts = scoreboards;
			break;

		case (PartCategory.WATER):
			categoryParts = water;
			break;
			
		case (PartCategory.BALLS):			
			categoryParts = balls;
			break;
			
		default:			
			break;
		}
		
		// Parts that cost 0 count as complete even when not owned. Example: [free, owned, unowned
		// with cost 50] returns false at the third part. An empty category returns true.
		for(int i = 0; i < categoryParts.Length; i++) {
			if(!FSSave.DoesOwnPart(categoryParts[i].partID) && categoryParts[i].GetComponent<EditorPart>().partCost != 0) {
				return false;
			}
		}		
		
		return true;
	}
}
