/*
 * Rotates the object by the scaled change in gyroscope attitude between frames rather than copying
 * the attitude. Update adds the scaled delta to the current Euler angles, drops roll, and clamps
 * pitch and yaw to angleMin..angleMax. The gyro runs from Awake or OnEnable until OnDisable.
 */
using UnityEngine;

public class GyroController : MonoBehaviour
{
	
	public Vector3	baseAngle	= Vector3.zero;
	public Vector3	angleMax	= Vector3.zero;
	public Vector3	angleMin	= Vector3.zero;
	
	private Vector3 	delta		= Vector3.zero;
	private Vector3		destAngle	= Vector3.zero;
	
	// Use this for initialization
	void Awake ()
	{
		Input.gyro.enabled = true;
		
		// Replaces the field's 20, so each frame applies 5% of the gyro change.
		coef = 0.05f;

		this.transform.eulerAngles = baseAngle;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Quaternion quat			= Input.gyro.attitude;
		this.rotAngles 		= quat.eulerAngles;
		// Shifts angles above 180 into -180..180 so that a tilt across zero gives a small delta.
		if(this.rotAngles.x > 180)
		{
			this.rotAngles.x	-= 360;
		}
		if(this.rotAngles.y > 180)
        		{
            			this.rotAngles.y	-= 360;
        		}
		
		Vector3		delta	= this.rotAngles - this.lastRotAngles;
		this.lastRotAngles		= this.rotAngles;
		
		this.delta				= delta * coef;
		
		this.destAngle			= this.transform.eulerAngles + this.delta;
		
		this.destAngle.z		= 0;
		
		// Angles read back as 0..360. A result under 180 is capped at angleMax, and one above 180
		// at angleMin+360. A negative result is capped at angleMin and then wrapped: 0.2 plus a
		// delta of -0.5 gives -0.3, which is stored as 359.7.
		if(this.destAngle.x > 0)
		{
			if(this.destAngle.x < 180)
			{
				if(this.destAngle.x > this.angleMax.x)
				{
					this.destAngle.x	= this.angleMax.x;
				}
			}
			else
			{
				float minX	= this.angleMin.x + 360;
				if(this.destAngle.x < minX)
				{
					this.destAngle.x	= minX;
				}
			}
		}
		else if(this.destAngle.x < 0)
		{
			if(this.destAngle.x < this.angleMin.x)
			{
				this.destAngle.x	= this.angleMin.x;
			}
			this.destAngle.x	= 360 + this.destAngle.x;
		}
		
		if(this.destAngle.y > 0)
		{
			if(this.destAngle.y < 180)
			{
				if(this.destAngle.y > this.angleMax.y)
				{
					this.destAngle.y	= this.angleMax.y;
				}
			}
			else
			{
				float minY = this.angleMin.y + 360;
				if(this.destAngle.y < minY)
				{
					this.destAngle.y	= minY;
				}
			}
		}
		else if(this.destAngle.y < 0)
		{
			if(this.destAngle.y < this.angleMin.y)
			{
				this.destAngle.y	= this.angleMin.y;
			}
			this.destAngle.y	= 360 + this.destAngle.y;
		}
		
		
		this.transform.eulerAngles = this.destAngle;
	}
	
	public float coef		= 20f;
	
	private Vector3		lastRotAngles	= Vector3.zero;
	private Vector3		rotAngles		= Vector3.zero;
	
	void OnDisable ()
	{
		Input.gyro.enabled = false;
	}
	
	void OnEnable ()
	{
		Input.gyro.enabled = true;
	}
}
