/*
 * Attaches one public integer, 0 by default, to a game object.
 */
using UnityEngine;

public class ItemWithData : MonoBehaviour {

    public int data = 0;
}
