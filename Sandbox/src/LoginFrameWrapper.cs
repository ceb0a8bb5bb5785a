using UnityEngine;

/// <summary>
/// The view of the title screen: its save slots.
/// </summary>
public class LoginFrameWrapper : MonoBehaviour
{
    public SaveSlotItem[] slots;

    private void RefreshSlots()
    {
        foreach (SaveSlotItem slot in slots)
        {
            slot.Refresh();
        }
    }
}
