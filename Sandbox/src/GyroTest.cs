/*
 * Turns the camera by the per-frame change in gyroscope attitude while keeping its pitch and yaw
 * inside camLimit. Each axis change is clamped to ±camMoveMax, ignored below 0.2, scaled by
 * camMoveSpeed and trimmed at the limit. A correction pass then pulls any angle on or past a limit
 * back inside. Gyro rotation rates go to debug slots 1 and 2.
 */
using UnityEngine;

public class GyroTest : MonoBehaviour {
	
	public Transform t_cam;
	
	Gyroscope gyro;
	Vector3 lastRotation;
	Rect camLimit;
	float ddd;
	
	float trival = 0.001f;
	
	float camMoveSpeed = 0.2f;
	float camMoveMax = 1f;
	
	// Use this for initialization
	void Start () {
		gyro = Input.gyro;
		gyro.enabled = true;
		
		// The Rect takes x, y, width and height, so the pitch range is 5..7 and the yaw range is
		// 1..3 degrees.
		camLimit = new Rect(5f, 1f, 2f, 2f);
		
		lastRotation = gyro.attitude.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 curRot = gyro.attitude.eulerAngles;
		Vector3 rot = curRot - lastRotation;
		//x方向惯性移动
		if(Mathf.Abs(ddd) > 0){
			rot.y = ddd;
		}
		Vector3 cameraRot = t_cam.eulerAngles;
		if(rot.x > camMoveMax){
			rot.x = camMoveMax;
		} else if(rot.x < -camMoveMax){
			rot.x = -camMoveMax;
		}
		
		if(rot.y > camMoveMax){
			rot.y = camMoveMax;
		} else if(rot.y < -camMoveMax){
			rot.y = -camMoveMax;
		}
		
		if(InXAngleRange(cameraRot.x) && Mathf.Abs(rot.x) >= 0.2f){
			float x = rot.x*camMoveSpeed;
			// For pitch 6.9 and rot.x 1, a step of 0.2 would reach 7.1, so it is trimmed to 0.1.
			if(cameraRot.x + x > camLimit.xMax){
				x = camLimit.xMax - cameraRot.x;
			} else if (cameraRot.x + x < camLimit.xMin){
				x = camLimit.xMin - cameraRot.x;
			}
			t_cam.Rotate(new Vector3(x, 0,0));
			ddd = 0;
		}
		if(InYAngleRange(cameraRot.y) && Mathf.Abs(rot.y) >= 0.2f){
			float y = rot.y*camMoveSpeed;
			if(cameraRot.y + y > camLimit.yMax){
				y = camLimit.yMax - cameraRot.y;
			} else if (cameraRot.y + y < camLimit.yMin){
				y = camLimit.yMin - cameraRot.y;
			}
			t_cam.Rotate(new Vector3(0,y,0));
			ddd = 0;
		}
		
		//校正
		Vector3 camRot = t_cam.eulerAngles;
		// The range checks are strict, so an angle sitting on a limit would freeze that axis;
		// trival puts it 0.001 inside.
		Vector3 correctPos = camRot;
		
		if(camRot.x <= camLimit.xMin){
			correctPos.x = camLimit.xMin + trival;
		} else if(camRot.x >= camLimit.xMax){
			correctPos.x = camLimit.xMax - trival;
		}
		if(camRot.y <= camLimit.yMin){
			correctPos.y = camLimit.yMin + trival;
		} else if (camRot.y >= camLimit.yMax){
			correctPos.y = camLimit.yMax - trival;
		}
		if(correctPos != camRot){
			t_cam.eulerAngles = correctPos;
		}
		
		lastRotation = curRot;
		
		UIDebugger.UpdateUIDebugString(gyro.rotationRate.x.ToString("f2"), 1);
		UIDebugger.UpdateUIDebugString(gyro.rotationRate.y.ToString("f2"), 2);
	}
	
	bool InXAngleRange(float angle){
		if(angle > camLimit.xMin && angle < camLimit.xMax){
			return true;
		}
		return false;
	}
	
	bool InYAngleRange(float angle){
		if(angle > camLimit.yMin && angle < camLimit.yMax){
			return true;
		}
		return false;
	}
}
