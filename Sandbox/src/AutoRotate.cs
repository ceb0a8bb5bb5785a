/*
 * Spins the object about axis through its own position each frame: smoothly at speed degrees per
 * second, in 180-degree jumps every three seconds, or by setting its Rigidbody's angular velocity.
 * Play and Stop toggle a pause flag that Update checks first.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    public bool bRigidBody = false;
    public float speed = 5.0f;
    public Vector3 axis; // e.g. new Vector3(0, 90, 0)
    public bool bPulseRotate = false;

	// Use this for initialization
    Rigidbody rigidBody;
	void Start () {
        rigidBody = this.gameObject.GetComponent<Rigidbody>();
	}

    float timeSinceLastMove;
	// Update is called once per frame
    private bool bPaused = false;
	void Update () {
        if (bPaused)
			return;

        if (!bRigidBody)
        {
            if (!bPulseRotate)
            {
                // With speed 5 at 60 fps, each frame turns about 0.083 degrees.
                float rotate_per_second = Time.deltaTime * speed;
                this.gameObject.transform.RotateAround(this.gameObject.transform.position, axis, rotate_per_second);
            }
            else
            {
                timeSinceLastMove += Time.deltaTime;
                if (timeSinceLastMove > 3.0f)
                {
                    this.gameObject.transform.RotateAround(this.gameObject.transform.position, axis, 180.0f);
                    timeSinceLastMove = 0;
                }
            }
        }
        else if (rigidBody != null)
        {
            float rotate_per_second = speed;
            // Axis length scales the spin: axis (0,2,0) with speed 5 sets angular velocity
            // (0,10,0).
            rigidBody.angularVelocity = axis * rotate_per_second;
        }
	}

    public void Play()
    {
        bPaused = false;
    }

    public void Stop()
    {
        bPaused = true;
    }

    public bool IsPaused { get { return bPaused; } }
}
