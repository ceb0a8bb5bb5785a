using UnityEngine;

/// <summary>
/// Settings of a camera AI: where the camera starts and its clip planes.
/// </summary>
public class NormalCamAIParam
{
    public Vector3 positon;
    public Quaternion rotation;
    public float near;
    public float far;
}

/// <summary>
/// Moves the scene camera for the operation managers: pans over the ground, turns about the
/// vertical axis and zooms by pinch distance. SurroundState says how the camera follows the
/// scene: Head for the home scene, Follow in battle, Pause while input is held back.
/// </summary>
public class NormalCamAI
{
    public enum SurroundState
    {
        None,
        Follow,
        Head,
        Pause,
    }

    public SurroundState CameraSurroundState = SurroundState.None;
    public bool ChangeViewBegin;
    public bool PinchBackFlag = true;

    Camera cam;
    float lookScaleBaseDistance;
    float lookScaleBaseSize;

    public void Init(Camera camera, NormalCamAIParam param)
    {
        cam = camera;
        if (cam != null && param != null)
        {
            cam.transform.localPosition = param.positon;
            cam.transform.localRotation = param.rotation;
            cam.nearClipPlane = param.near;
            cam.farClipPlane = param.far;
        }
    }

    /// <summary>
    /// Starts a new pinch: the next CamLookScale distance becomes the reference.
    /// </summary>
    public void PrepareLookScale()
    {
        lookScaleBaseDistance = 0f;
    }

    public void CamLookScale(float distance)
    {
        if (cam == null || distance <= 0f)
        {
            return;
        }
        if (lookScaleBaseDistance <= 0f)
        {
            lookScaleBaseDistance = distance;
            lookScaleBaseSize = cam.orthographic ? cam.orthographicSize : cam.fieldOfView;
            return;
        }
        float size = lookScaleBaseSize * lookScaleBaseDistance / distance;
        if (cam.orthographic)
        {
            cam.orthographicSize = Mathf.Clamp(size, 1f, 50f);
        }
        else
        {
            cam.fieldOfView = Mathf.Clamp(size, 10f, 90f);
        }
    }

    public void CamMove(Vector2 delta)
    {
        if (cam != null)
        {
            cam.transform.position += new Vector3(delta.x, 0f, delta.y);
        }
    }

    public void RotateCam(float angle)
    {
        if (cam != null)
        {
            cam.transform.RotateAround(cam.transform.position, Vector3.up, angle);
        }
    }
}

/// <summary>
/// The scene camera and its AI.
/// </summary>
public class LogicCamera
{
    Camera unityCamera;
    NormalCamAI cameraAI = new NormalCamAI();

    public Camera UnityCamera
    {
        get { return unityCamera != null ? unityCamera : Camera.main; }
        set { unityCamera = value; }
    }

    public NormalCamAI CameraAI
    {
        get { return cameraAI; }
    }

    /// <summary>
    /// Makes the camera AI of the given index (1, the normal one, is the only kind) drive the
    /// camera from the given settings.
    /// </summary>
    public void ActiveCameraAI(int index, NormalCamAIParam param)
    {
        cameraAI = new NormalCamAI();
        cameraAI.Init(UnityCamera, param);
    }

    public void UpdateCameraAI(int index, NormalCamAIParam param)
    {
        cameraAI.Init(UnityCamera, param);
    }
}

/// <summary>
/// The scene's camera and the operation manager that turns input into scene actions.
/// </summary>
public class LogicSceneMgr
{
    LogicCamera camera = new LogicCamera();
    OperationMgr operationMgr;

    public LogicCamera Camera
    {
        get { return camera; }
    }

    public OperationMgr OperationMgr
    {
        get { return operationMgr; }
    }

    public void Start()
    {
    }

    /// <summary>
    /// Replaces the operation manager; the old one releases its input listener.
    /// </summary>
    public void SetOpMgr(OperationMgr mgr)
    {
        if (operationMgr != null && operationMgr != mgr)
        {
            operationMgr.Release();
        }
        operationMgr = mgr;
    }

    public void Update()
    {
        if (operationMgr != null)
        {
            operationMgr.Update();
        }
    }

    public void LateUpdate()
    {
    }

    public void ShutDown()
    {
        SetOpMgr(null);
    }

    /// <summary>
    /// Where the ray through a screen point meets the ground plane (y = 0).
    /// </summary>
    public Vector3 GetTerrainInsect(Vector2 screenPos)
    {
        Camera cam = camera.UnityCamera;
        if (cam == null)
        {
            return Vector3.zero;
        }
        Ray ray = cam.ScreenPointToRay(screenPos);
        if (Mathf.Abs(ray.direction.y) < 1e-6f)
        {
            return ray.origin;
        }
        float t = -ray.origin.y / ray.direction.y;
        return ray.GetPoint(t);
    }
}
