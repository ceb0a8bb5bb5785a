using UnityEngine;

public class CustomerInQueueItem : MonoBehaviour
{
    public roleImageNGUI avatar;

    /// <summary>
    /// A queue shows while it has customers.
    /// </summary>
    public void RefreshUI(int count, int firstCustomerID)
    {
        gameObject.SetActive(count > 0);
    }
}
