/*
 * Lets a container object know which scene slot holds it.
 */
using UnityEngine;

public class ContainerComp : MonoBehaviour
{
    public SceneSlot MySlot;
}
