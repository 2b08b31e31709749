// Stand-in for HOTween's visual editor: HOTweenComponent, the component holding the tweens made in the editor (the host fills the list).
using System.Collections.Generic;
using UnityEngine;

public class HOTweenComponent : MonoBehaviour {
	public List<Holoville.HOTween.Tweener> generatedTweeners = new List<Holoville.HOTween.Tweener>();
}
