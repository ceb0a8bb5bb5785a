/*
 * Cycles the MeshRenderer material's "_Color1" by ramping one RGB channel at a time, up or down,
 * for a fixed duration before moving to the next step. Start reads the starting color from the
 * material, and Update adds each frame's increment and advances the step index once the step's
 * time has passed.
 */
using UnityEngine;

public class GradiantColorChange : MonoBehaviour
{
	public Color startColor;
    /// <summary>
    /// Paired by index with ChannelChangeOrder: +1 raises the chosen channel and -1 lowers it.
    /// </summary>
    public int[] ChannelChangeSignOrder = new int[]{1, -1, 1, -1, 1, -1};   //signal of each channel's change
    public int[] ChannelChangeOrder = new int[6]{2,0,1,2,0,1};              //0--R,1--G,2--B 
    public float speed = 1.0f;                                              //speed of channel change
    public float singeChannelChangeDuration = 2.0f;

    public Color curColor;
    private float minChannelValue;
    private float maxChannelValue;
    private float elapsedTime;
    private int currentChannel;
    private MeshRenderer myRenderer;

	// Use this for initialization
	void Start ()
    {
        float temp1 = Mathf.Min(startColor.r, startColor.g);
        float temp2 = Mathf.Min(startColor.b, startColor.g);
        // Taken from the inspector value of startColor, before startColor is replaced by the
        // material's color below.
        minChannelValue = Mathf.Min(temp1, temp2);
        maxChannelValue = 1;
        elapsedTime = 0;
        myRenderer = gameObject.GetComponent<MeshRenderer>();
        startColor = myRenderer.material.GetColor("_Color1");
        curColor = startColor;
	}
	
	// Update is called once per frame
	void Update ()
    {
        elapsedTime += Time.deltaTime;

        if (ChannelChangeOrder[currentChannel] == 0)
        {
            // The per-second rate is (max - min) / duration * speed; for example min 0.2, duration
            // 2 and speed 1 give 0.4 per second, so one full step moves the channel by 0.8.
            curColor.r += (maxChannelValue - minChannelValue) / singeChannelChangeDuration * Time.deltaTime * speed * ChannelChangeSignOrder[currentChannel];
        }
        else if (ChannelChangeOrder[currentChannel] == 1)
        {
            curColor.g += (maxChannelValue - minChannelValue) / singeChannelChangeDuration * Time.deltaTime * speed * ChannelChangeSignOrder[currentChannel];
        }
        else if (ChannelChangeOrder[currentChannel] == 2)
        {
            curColor.b += (maxChannelValue - minChannelValue) / singeChannelChangeDuration * Time.deltaTime* speed * ChannelChangeSignOrder[currentChannel];
        }

        myRenderer.material.SetColor("_Color1", curColor);

        if (elapsedTime > singeChannelChangeDuration)
        {
            currentChannel++;
            elapsedTime = 0;

            // The step index wraps at the length of the sign array, so ChannelChangeOrder needs at
            // least that many entries.
            if (currentChannel >= ChannelChangeSignOrder.Length)
            {
                currentChannel = 0;
            }
        }
	}
}
