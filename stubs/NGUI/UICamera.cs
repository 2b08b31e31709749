// Stand-in for NGUI 2.x: UICamera, the camera that sends UI events; here the host sends the events, so it keeps the event state.
using UnityEngine;

public class UICamera : MonoBehaviour {
	public enum ClickNotification { BasedOnDelta }

	/// <summary>One mouse button or touch being tracked.</summary>
	public class MouseOrTouch {
		public ClickNotification clickNotification;
	}

	/// <summary>The touch of the event being handled (the host sends the events, so one shared touch).</summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	/// <summary>The object that receives the events no widget caught.</summary>
	public static GameObject fallThrough;

	/// <summary>Layers whose objects receive UI events.</summary>
	public LayerMask eventReceiverMask = -1;
}
