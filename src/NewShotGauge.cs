/*
 * Implements a hold-to-charge shot meter. OnShotDown arms it only when the game manager allows
 * shooting; Update then accumulates hold time, fills the image and colours the percent label from
 * red to green. OnShotUp reports the hold as a fraction of shotTime to
 * StandaloneGameManager.ShotTaken. Holding past shotTime fires automatically as a miss. While
 * idle, the gauge is dimmed when shooting is not allowed, and the timer is reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewShotGauge : MonoBehaviour {

	public GameObject shotBackground;
	public Image shotForeground;
	public Text labelShotPercent;
	[Range(0.5f, 5.0f)] public float shotTime = 2.0f;
	private bool _shotActive = false;
	private float _timeDown = 0.0f;
	private CanvasGroup _canvasGroup;
	private bool _shotTaken;

	private bool canShoot {
		get { return StandaloneGameManager.Instance.canShoot; }
	}
	public bool shotTaken {
		get { return _shotTaken; }
	}

	void Awake() {
		shotForeground.fillAmount = 0.0f;
		labelShotPercent.text = string.Empty;
		_canvasGroup = GetComponent<CanvasGroup>();
	}

	void OnEnable() {
		_shotActive = false;
		_shotTaken = false;
	}

	public void OnShotDown() {
		if (canShoot) {
			_shotActive = true;
		}
	}

	public void OnShotUp() {
		if (!_shotActive) return;

		_shotTaken = true;
		_shotActive = false;
		// With shotTime 2, releasing at 1.5 s reports 0.75; holding past 2 s reports -0.01
		// instead.
		StandaloneGameManager.Instance.ShotTaken (_timeDown > shotTime ? -0.01f : _timeDown / shotTime);
	}

	public float getShotActiveFill {
		get { return (_shotActive) ? Mathf.Clamp01(_timeDown / shotTime) : 0.0f; }
	}

	public void Update() {
		if (_shotActive) {
			_timeDown += Time.deltaTime;
			Color c;
			if (_timeDown > shotTime) {
				c = Color.red;
				labelShotPercent.text = "<color=#ff0000ff><i>MISS  </i></color>";
				shotForeground.fillAmount = 0.01f;
				// OnShotUp sends the miss; _timeDown stays above shotTime until the next idle
				// frame resets it.
				OnShotUp();
				_shotActive = false;
			} else {
				float percent = Mathf.Clamp01(_timeDown / shotTime);
				c = Color.Lerp (Color.red, Color.green, percent);
				string prefix = string.Format ("<color=#{0:X2}{1:X2}{2:X2}ff>", (int)(c.r * 255.0f), (int)(c.g * 255.0f), (int)(c.b * 255.0f));
				labelShotPercent.text = string.Format ("{0}{1:0}%</color>", prefix, percent * 100.0f);
				shotForeground.fillAmount = percent;
			}
		} else {
			if (null != _canvasGroup) {
				_canvasGroup.alpha = (canShoot) ? 1.0f : 0.4f;
			}
			_timeDown = 0.0f;
		}
	}
}
