/*
 * Animated chart bar. Init resets the bar and schedules StartAnim after the given delay. Update
 * then fills the slider toward data over about one second, and when done it shows the name and, if
 * asked, the value above the bar.
 */
using UnityEngine;

public class StaticsBarItem : MonoBehaviour 
{
    public UISlider slider;
    public UILabel lb_name;
    public UILabel lb_data;
    public UISprite sp_bar;
    private int data;
    private int max;

    private bool bPlaying;
    private int duration;//seconds
    private float curData;

    private string strName;
    private bool bShowDataText;

    private float namePosY;

    public void Init(string str, int data, int max, float delay, bool bShowDataText = false)
    {
        this.data = data;
        // Clamping max to at least 1 keeps the divisions by max from dividing by zero.
        this.max = Mathf.Max(1,max);
        this.strName = str;
        this.bShowDataText = bShowDataText;
        slider.value = 0;
        duration = 1;//seconds
        curData = 0f;
        lb_name.text = "";
        lb_data.enabled = false;
        namePosY = lb_name.transform.localPosition.y;
        Invoke("StartAnim", delay);
    }

    void StartAnim()
    {
        bPlaying = true;
    }

    void Update()
    {
        if (!bPlaying)
        {
            return;
        }
        // curData grows by data per second, since duration is 1. With data 50 and max 200, after
        // 0.5 s the slider is 0.125, and it ends at 0.25.
        curData += 1f * data / duration * Time.deltaTime;

        float slideVal = data > 0 ? (curData / data) : 0 ;

        if (slideVal >= 1f || data == 0)
        {
            slider.value = 1f * data / max;
            bPlaying = false;
            lb_name.text = strName;
            if (bShowDataText)
            {
                lb_data.enabled = true;
                lb_data.text = "" + data;
                lb_data.transform.localPosition = new Vector3(0, (slider.value * sp_bar.height) + namePosY + 20, 0);
            }
        }
        else
        {

            slider.value = 1f * curData / max;
        }

    }
}
