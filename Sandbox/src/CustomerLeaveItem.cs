/*
 * Removes its own GameObject once more than two seconds of frame time have passed.
 */
using UnityEngine;

public class CustomerLeaveItem : MonoBehaviour
{
    public UILabel payMoney;
    private float time;

    void Update()
    {
        this.time += Time.deltaTime;
        if(this.time>2)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
