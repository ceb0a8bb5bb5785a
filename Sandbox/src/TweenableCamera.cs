/*
 * Awake records the camera's starting orthographic size or field of view as normalSize. A zoom in
 * targets normalSize times zoomInScale and a zoom out returns to normalSize. Each zoom starts from
 * the current value, so a zoom begun mid-tween carries on from where the camera is.
 */
using UnityEngine;

/// <summary>
/// Zooms the camera it sits on in and out over a short time, for the start and end of a battle.
/// </summary>
public class TweenableCamera : MonoBehaviour
{
    public float zoomInScale = 0.8f;
    public float duration = 0.5f;

    Camera cam;
    float normalSize;
    float fromSize;
    float toSize;
    float elapsed = -1f;

    void Awake()
    {
        cam = GetComponent<Camera>();
        normalSize = cam.orthographic ? cam.orthographicSize : cam.fieldOfView;
    }

    public void StartZoomIn()
    {
        StartZoom(normalSize * zoomInScale);
    }

    public void StartZoomOut()
    {
        StartZoom(normalSize);
    }

    void StartZoom(float size)
    {
        fromSize = cam.orthographic ? cam.orthographicSize : cam.fieldOfView;
        toSize = size;
        elapsed = 0f;
    }

    void Update()
    {
        if (elapsed < 0f)
        {
            return;
        }
        elapsed += Time.deltaTime;
        // Lerp clamps its factor, so once elapsed passes duration the size lands exactly on
        // toSize; with size 5, scale 0.8 and 0.5 s, zooming in gives 4.5 halfway.
        float size = Mathf.Lerp(fromSize, toSize, duration <= 0f ? 1f : elapsed / duration);
        if (cam.orthographic)
        {
            cam.orthographicSize = size;
        }
        else
        {
            cam.fieldOfView = size;
        }
        if (elapsed >= duration)
        {
            elapsed = -1f;
        }
    }
}
