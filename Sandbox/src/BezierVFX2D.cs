using UnityEngine;

//Attache this curve to a gameobject and then move the target transform
public class BezierVFX2D : MonoBehaviour
{

    private float						m_Time;
    public Vector2						startPosition;
    public Vector2 endPosition;
    public Vector2 anchorPoint;
	public bool bStartAtOnce = true;
    public int price;
    public float m_Duration;
	public float m_delay;
	private bool bStarted;
    private bool bFinished;

    public delegate void FlyCompleteHandler(int bType);
    public event FlyCompleteHandler OnFlyComplete;

	void Start()
	{
        if(bStartAtOnce)
			bStarted = true;
		
		m_Time = 0;
        bFinished = false;

        // Runs one step at once so the object sits on the curve before its first drawn frame
        // instead of at its scene position.
        Update();       // 第一次还是需要调的
	}

	void OnDestroy()
	{
		if (OnFlyComplete != null)
			OnFlyComplete = null;
	}

	private void Update()
	{
        // With bStartAtOnce off, time first counts toward m_delay; the object holds at the curve start
        // until bStarted is set, then the curve time starts from zero.
        if (!bStarted && !bStartAtOnce)
        {
            m_Time += Time.deltaTime;         // delay because can't see the flying animation

            if (m_Time > (m_delay))
            {
                bStarted = true;
                m_Time = 0;
            }
            transform.localPosition = startPosition;
            return;
        }

        m_Time += Time.deltaTime;

        // Ease-in: with m_Duration 2 and m_Time 1, range is 0.5 before squaring and 0.25 after, so
        // the item starts slow and speeds up.
        float range = m_Time / m_Duration;
        //Clamp the range from 0 to 1
        range = Mathf.Clamp01(range);
        //ease-in
        range = range * range;

        //the bezier curve
        Vector3 pos = (1 - range) * (1 - range) * (Vector3)startPosition + (1 - range) * range * 2 * (Vector3)anchorPoint + range * range * (Vector3)endPosition;

        transform.localPosition = pos;

        // bFinished makes the callback fire once even though Destroy only takes effect at the end
        // of the frame and Update may run again.
        if (!bFinished && m_Time >= m_Duration)
        {
            bFinished = true;

            Destroy(this.gameObject);

            if(OnFlyComplete != null)
            {
                // Destroy is deferred, so handlers still run while this object exists this frame.
                OnFlyComplete((int)price);
            }
        }
    }
}
