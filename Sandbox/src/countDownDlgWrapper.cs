/*
 * Runs a five-second confirm dialog. Awake blocks clicks and plays a scale tween whose callback
 * OnShow reveals the labels. Initialized sets the caption and callbacks, and Update counts down
 * and cancels when time runs out.
 */
using UnityEngine;

public class countDownDlgWrapper : MonoBehaviour
{
    public UILabel lb_CountDown;
    public UILabel lb_Caption;
    public CommonDlg.ProcessConfirm proccessConfirm;
    public CommonDlg.ProcessCancel proccessCancel;
    
    float time;

    void Awake()
    {
        AddCollider();
        lb_CountDown.enabled = false;
        lb_Caption.enabled = false;
        UIUtil.DoTweenScale(gameObject, 1.5f, 1f, 0.2f, 0.1f, 1f, OnShow);
    }

    void AddCollider()
    {
        if (gameObject.GetComponent<BoxCollider>() == null)
        {
            BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
            // A 10000 by 10000 collider covers the screen, so clicks behind the dialog land on it.
            boxCollider.size = new Vector3(10000, 10000, 1);
        }
        else
        {
            gameObject.GetComponent<BoxCollider>().size = new Vector3(10000, 10000, 1);
        }
        gameObject.GetComponent<UIPanel>().depth = 100;
    }

    
    void OnShow()
    {
        lb_CountDown.enabled = true;
        lb_Caption.enabled = true;
    }
    
    public void OnConfirm()
    {
        // The dialog is closed before the callback runs.
        UIUtil.CloseCountDownDialog();
        if (proccessConfirm != null)
        {
            proccessConfirm();
        }
    }

    public void OnCancel()
    {
        UIUtil.CloseCountDownDialog();
        if(proccessCancel!=null)
        {
            proccessCancel();
        }
    }
    
    public void Initialized(string caption, CommonDlg.ProcessConfirm onConfirm, CommonDlg.ProcessCancel onCancel)
    {
        lb_Caption.text = caption;
        proccessConfirm = onConfirm;
        proccessCancel = onCancel;
        time = 5;
    }

    void Update()
    {
        time -= Time.deltaTime;
        // Timing out takes the cancel path, so proccessCancel runs.
        if (time < 0)
        {
            OnCancel();
        }
        else
        {
            // The shown number is rounded down: 4.7 seconds left shows 4, and the last second
            // shows 0.
            int timeCount = Mathf.FloorToInt(time);
            lb_CountDown.text = timeCount+"";
        }
    }

}
