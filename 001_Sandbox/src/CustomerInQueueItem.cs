using UnityEngine;

public class CustomerInQueueItem : MonoBehaviour
{
    public roleImageNGUI avatar;
}
