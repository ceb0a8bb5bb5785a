/*
 * Plays a short camera look at a decoration and then puts the camera back. StartCamAnimZoomIn
 * hides the buy button, saves the camera pose, and tweens the camera halfway to the target and 2
 * units up over 0.5 s while turning it to face the target. The tween's oncomplete leads to
 * PendingRecoverCam one second later, which restores the saved pose and shows the button again.
 */
using System;
using UnityEngine;


public class LookAtDecoObj : MonoBehaviour
{
    [HideInInspector]
    public GameObject camGo;
    [HideInInspector]
    public GameObject playerGo;
    [HideInInspector]
    public GyroController camGyro;

    Vector3 oldCamPos;
    Quaternion oldCamRot;

    public void StartCamAnimZoomIn(GameObject decoGo)
    {
        MainUIFrame.Instance.ShowBuyDecoBtn(false);

        Vector3 camPos = camGo.transform.position;
        Vector3 turnVec = decoGo.transform.position - camPos;
        float distance = turnVec.magnitude;
        turnVec.Normalize();

        oldCamPos = camPos;
        oldCamRot = camGo.transform.rotation;

        Vector3 toPos = camPos + turnVec * distance * 0.5f;
        toPos.y += 2.0f;

        camGo.transform.forward = turnVec;
        iTween.MoveTo(camGo, iTween.Hash(
              "position", toPos,
              "easetype",   "linear",
              "time",   0.5f,
              "oncomplete", "OnCamAnimZoomInComplete"
              )
              );

        // The facing rotation is read after setting forward, then the old rotation is put back so
        // RotateTo turns smoothly from it.
        Vector3 eulers = camGo.transform.rotation.eulerAngles;
        camGo.transform.rotation = oldCamRot;
        iTween.RotateTo(camGo, eulers, 0.5f);
    }

    void OnCamAnimZoomInComplete()
    {
        Invoke("PendingRecoverCam", 1.0f);
    }

    void PendingRecoverCam()
    {
        camGo.transform.position = oldCamPos;
        camGo.transform.rotation = oldCamRot;

        MainUIFrame.Instance.ShowBuyDecoBtn(true);
    }
}
