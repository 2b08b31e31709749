using UnityEngine;

/// <summary>
/// A loading bar: it fills with the progress of a scene load, or with the stream progress of a set
/// of scenes, or, with nothing to follow, fills and starts over while the player waits.
/// </summary>
public class LoadBarScript : MonoBehaviour {

	public UIFilledSprite bar;

	private AsyncOperation operation;
	private string[] scenes;

	void Awake(){
		if(bar == null){
			bar = GetComponent<UIFilledSprite>();
		}
	}

	public void ShowLoadingBar(){
		Show(null, null);
	}

	public void ShowLoadingBar(AsyncOperation op){
		Show(op, null);
	}

	public void ShowLoadingBar(string[] sceneNames){
		Show(null, sceneNames);
	}

	void Show(AsyncOperation op, string[] sceneNames){
		operation = op;
		scenes = sceneNames;
		gameObject.SetActiveRecursively(true);
		enabled = true;
		bar.fillAmount = 0;
	}

	void Update(){
		if(operation != null){
			bar.fillAmount = operation.progress;
			// A finished load switches the bar off; MinigameUI waits for that before the tutorial.
			if(operation.isDone){
				enabled = false;
			}
		}else if(scenes != null){
			float progress = 0;
			foreach(string scene in scenes){
				progress += Application.GetStreamProgressForLevel(scene);
			}
			bar.fillAmount = progress / scenes.Length;
		}else{
			bar.fillAmount = Mathf.Repeat(Time.time, 1f);
		}
	}
}
