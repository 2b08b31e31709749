/*
 * Hides its own object, children included, whenever enabled or started, and when clicked switches
 * between a 1024x768 window and 1920x1080 fullscreen.
 */
using UnityEngine;

public class FullscreenButton : MonoBehaviour {
		
	
		public FullscreenButton() {
			
		}
	
		public void OnEnable(){
				this.gameObject.SetActiveRecursively(false);
		}
	
		void Start () {
				this.gameObject.SetActiveRecursively(false);
		}
		
		void Update () {
	
		}
	
		void OnClick () {
				
				// The current mode decides the branch, so each click flips to the other mode.
				if(Screen.fullScreen){
					Screen.SetResolution(1024, 768, false);		
					
				} else {
					Screen.SetResolution(1920, 1080, true);
				}
		}
}
