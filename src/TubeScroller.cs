/*
 * Moves this object backward along its own forward axis and can rotate it about x and y. Speeds
 * grow linearly with running time, and Reset sets them back to the base values.
 */
using UnityEngine;

public class TubeScroller : MonoBehaviour
{
	public float forwardSpeed = 1;
	public float rotationYSpeed = 0;
	public float rotationXSpeed = 0;
	public float speedIncreasePerMinute = 10;
	private float runningTime = 0f;
	private float minutes = 0f;
	private float currentSpeedMod = 0f;
	private float realFSpeed;
	private float realRYSpeed;
	private float realRXSpeed;
	// Use this for initialization
	void Start ()
	{
		Reset ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		runningTime += Time.deltaTime;
		minutes = runningTime / 60;
		// With 10 per minute, after 30 s the speeds gain 5.
		currentSpeedMod = speedIncreasePerMinute * minutes;
		
		if(speedIncreasePerMinute != 0){
			// Adds to the speed's magnitude and keeps its sign; a zero speed stays zero.
			if(forwardSpeed > 0){
				realFSpeed = forwardSpeed + currentSpeedMod;
			}else if(forwardSpeed < 0){
				realFSpeed = forwardSpeed - currentSpeedMod;
			}
			if(rotationXSpeed > 0){
				realRXSpeed = rotationXSpeed + currentSpeedMod;
			}else if(rotationXSpeed < 0){
				realRXSpeed = rotationXSpeed - currentSpeedMod;
			}
			if(rotationYSpeed > 0){
				realRYSpeed = rotationYSpeed + currentSpeedMod;
			}else if(rotationYSpeed < 0){
				realRYSpeed = rotationYSpeed - currentSpeedMod;
			}
			
		}
		transform.position -= transform.forward * (realFSpeed * Time.deltaTime);
		if(rotationYSpeed != 0 || rotationXSpeed != 0)
			transform.Rotate(realRXSpeed * Time.deltaTime,realRYSpeed * Time.deltaTime, 0);		
	}
	
	/// <summary>
	/// Start calls this too, so the real speeds begin at the base values.
	/// </summary>
	public void Reset(){
		runningTime = 0;
		minutes = 0;
		currentSpeedMod = 0;
		realFSpeed = forwardSpeed;
		realRXSpeed = rotationXSpeed;
		realRYSpeed = rotationYSpeed;	
	}
}
