/*
 * Inspector data for a scene slot: in, out and move-aside paths with durations, an ID and a hidden
 * taken flag.
 */
using UnityEngine;

public class SceneSlot : MonoBehaviour {

	public iTweenPath in_path;
	public iTweenPath out_path;
	[HideInInspector]
	public bool bTaken;
	public float in_duration = 5f;
	public float out_duration = 5f;
	public int slotID;
	public bool bCustomerShouldMoveAside;
	public iTweenPath moveAsidePath;
}
