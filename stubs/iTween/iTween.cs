// Stand-in for iTween (the tweening library): each call adds a tween component to the target that moves,
// turns, scales or counts a value over time, and sends its onupdate/oncomplete messages.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeOutQuad, easeInSine, easeOutSine, easeOutExpo, easeOutBack }

	public enum LoopType { none, pingPong }

	enum Kind { MoveTo, MoveBy, RotateTo, RotateFrom, ScaleTo, ShakeRotation, ValueTo }

	Kind kind;
	Hashtable args;
	float time = 1f;
	float delay;
	EaseType easeType = EaseType.easeOutExpo;
	LoopType loopType = LoopType.none;
	bool isLocal;

	bool running;
	bool backwards;
	float elapsed;
	Vector3 start;
	Vector3 end;
	Vector3 applied;
	float fromValue;
	float toValue;
	Vector3[] path;
	float[] pathDistances;

	#region Calls

	/// <summary>A table of the arguments, read as name, value, name, value, ...</summary>
	public static Hashtable Hash(params object[] args) {
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>Moves to "position" over "time", or along "path" (Transform[]) from where it is at "speed".</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }

	/// <summary>Moves by "x", "y", "z" along the object's own axes.</summary>
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }

	/// <summary>Turns to the Euler angles "rotation".</summary>
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateTo); }

	/// <summary>Jumps to the Euler angles "rotation" and turns back to the rotation it had.</summary>
	public static void RotateFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateFrom); }

	public static void ScaleTo(GameObject target, Vector3 scale, float time) {
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	/// <summary>Scales (local scale) to "scale".</summary>
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleTo); }

	/// <summary>Shakes the local rotation by up to amount degrees, dying down over time, then restores it.</summary>
	public static void ShakeRotation(GameObject target, Vector3 amount, float time) {
		Launch(target, Hash("amount", amount, "time", time), Kind.ShakeRotation);
	}

	/// <summary>Counts from "from" to "to", sending each value to "onupdate".</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ValueTo); }

	/// <summary>Stops and removes every tween on target.</summary>
	public static void Stop(GameObject target) {
		foreach (iTween tween in target.GetComponentsInChildren<iTween>(true)) {
			if (tween.gameObject == target) tween.Finish();
		}
	}

	static void Launch(GameObject target, Hashtable args, Kind kind) {
		// Argument names are not case-sensitive ("easetype" and "easeType").
		Hashtable lower = new Hashtable();
		foreach (DictionaryEntry e in args) lower[((string)e.Key).ToLowerInvariant()] = e.Value;

		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = lower;
		if (lower.Contains("time")) tween.time = Convert.ToSingle(lower["time"]);
		if (lower.Contains("delay")) tween.delay = Convert.ToSingle(lower["delay"]);
		if (lower.Contains("islocal")) tween.isLocal = (bool)lower["islocal"];
		if (lower.Contains("looptype")) tween.loopType = (LoopType)ReadEnum(typeof(LoopType), lower["looptype"], LoopType.none);
		if (lower.Contains("easetype")) tween.easeType = (EaseType)ReadEnum(typeof(EaseType), lower["easetype"], EaseType.easeOutExpo);
	}

	static object ReadEnum(Type type, object value, object fallback) {
		if (value is string) {
			object parsed;
			return Enum.TryParse(type, (string)value, true, out parsed) ? parsed : fallback;
		}
		return value;
	}

	#endregion

	#region Running

	void Update() {
		if (!running) {
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			Begin();
		}

		elapsed += Time.deltaTime;
		float percent = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float eased = Ease(backwards ? 1f - percent : percent);
		Apply(eased);
		if (kind == Kind.ValueTo) Send("onupdate", "onupdatetarget", fromValue + (toValue - fromValue) * eased);
		if (percent < 1f) return;

		switch (loopType) {
			case LoopType.none:
				Send("oncomplete", "oncompletetarget", null);
				Finish();
				break;
			case LoopType.pingPong:
				elapsed = 0f;
				backwards = !backwards;
				break;
		}
	}

	/// <summary>
	/// Takes the start values (after the delay) and stops the other tweens of the same kind on this
	/// object; value counters are independent of each other and run side by side.
	/// </summary>
	void Begin() {
		running = true;
		foreach (iTween other in gameObject.GetComponentsInChildren<iTween>(true)) {
			if (other != this && other.gameObject == gameObject && other.running && other.kind == kind && kind != Kind.ValueTo) other.Finish();
		}

		switch (kind) {
			case Kind.MoveTo:
				if (args.Contains("path")) {
					Transform[] points = (Transform[])args["path"];
					path = new Vector3[points.Length + 1];
					path[0] = transform.position;
					for (int i = 0; i < points.Length; i++) path[i + 1] = points[i].position;
					pathDistances = new float[path.Length];
					for (int i = 1; i < path.Length; i++) pathDistances[i] = pathDistances[i - 1] + Vector3.Distance(path[i - 1], path[i]);
					time = pathDistances[path.Length - 1] / Convert.ToSingle(args["speed"]);
				}
				else {
					start = isLocal ? transform.localPosition : transform.position;
					end = (Vector3)args["position"];
				}
				break;
			case Kind.MoveBy:
				end = new Vector3(ReadFloat("x"), ReadFloat("y"), ReadFloat("z"));
				break;
			case Kind.RotateTo:
				start = transform.rotation.eulerAngles;
				end = (Vector3)args["rotation"];
				break;
			case Kind.RotateFrom:
				end = transform.rotation.eulerAngles;
				start = (Vector3)args["rotation"];
				break;
			case Kind.ScaleTo:
				start = transform.localScale;
				end = (Vector3)args["scale"];
				break;
			case Kind.ShakeRotation:
				start = transform.localRotation.eulerAngles;
				end = (Vector3)args["amount"];
				break;
			case Kind.ValueTo:
				fromValue = Convert.ToSingle(args["from"]);
				toValue = Convert.ToSingle(args["to"]);
				break;
		}
	}

	/// <summary>Puts the object where the tween is at the eased fraction t of the way.</summary>
	void Apply(float t) {
		switch (kind) {
			case Kind.MoveTo:
				if (path == null) {
					Vector3 pos = start + (end - start) * t;
					if (isLocal) transform.localPosition = pos;
					else transform.position = pos;
					break;
				}
				Vector3 at = PointOnPath(Mathf.Clamp01(t));
				transform.position = at;
				if (args.Contains("orienttopath") && (bool)args["orienttopath"]) {
					// Faces along the path, toward a point a little further on.
					Vector3 ahead = PointOnPath(Mathf.Clamp01(t + 0.01f));
					if (ahead != at) transform.rotation = Quaternion.LookRotation(ahead - at);
				}
				break;
			case Kind.MoveBy:
				Vector3 offset = end * t;
				transform.Translate(offset - applied);
				applied = offset;
				break;
			case Kind.RotateTo:
			case Kind.RotateFrom:
				Vector3 euler = new Vector3(
					start.x + DeltaAngle(start.x, end.x) * t,
					start.y + DeltaAngle(start.y, end.y) * t,
					start.z + DeltaAngle(start.z, end.z) * t);
				transform.rotation = Quaternion.Euler(euler);
				break;
			case Kind.ScaleTo:
				transform.localScale = start + (end - start) * t;
				break;
			case Kind.ShakeRotation:
				// The shake dies down as the tween runs, and ends back on the starting rotation.
				float left = 1f - Mathf.Clamp01(elapsed / Mathf.Max(time, 1e-6f));
				Vector3 shake = new Vector3(
					UnityEngine.Random.Range(-end.x, end.x) * left,
					UnityEngine.Random.Range(-end.y, end.y) * left,
					UnityEngine.Random.Range(-end.z, end.z) * left);
				transform.localRotation = Quaternion.Euler(start + shake);
				break;
		}
	}

	void Finish() {
		enabled = false;
		running = false;
		Destroy(this);
	}

	/// <summary>Sends the message named by args[nameKey], with the value if there is one, to args[targetKey].</summary>
	void Send(string nameKey, string targetKey, object value) {
		string message = args[nameKey] as string;
		if (message == null) return;
		GameObject target = (GameObject)args[targetKey];
		if (value != null) target.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}

	#endregion

	#region Helpers

	float ReadFloat(string key) {
		return args.Contains(key) ? Convert.ToSingle(args[key]) : 0f;
	}

	/// <summary>The shortest turn from angle a to angle b, in -180..180 degrees.</summary>
	static float DeltaAngle(float a, float b) {
		float d = (b - a) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	/// <summary>The point at fraction t of the path's length, along straight lines between its points.</summary>
	Vector3 PointOnPath(float t) {
		float total = pathDistances[path.Length - 1];
		float at = total * t;
		for (int i = 1; i < path.Length; i++) {
			if (at <= pathDistances[i] || i == path.Length - 1) {
				float segment = pathDistances[i] - pathDistances[i - 1];
				float f = segment > 0f ? (at - pathDistances[i - 1]) / segment : 1f;
				return path[i - 1] + (path[i] - path[i - 1]) * Mathf.Clamp01(f);
			}
		}
		return path[path.Length - 1];
	}

	/// <summary>The eased fraction for the linear fraction t (easeOutBack overshoots 1).</summary>
	float Ease(float t) {
		switch (easeType) {
			case EaseType.easeOutQuad: return t * (2f - t);
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeOutBack:
				const float s = 1.70158f;
				float u = t - 1f;
				return u * u * ((s + 1f) * u + s) + 1f;
			default: return t;
		}
	}

	#endregion
}
