/*
 * Base class for scene objects the player can drag. It remembers the position at Start so ResetPos
 * can put the object back there. It looks up a child named "body" on first need, and Show reads
 * and sets that child's active state. MySlot marks SceneSlot occupancy.
 */
using UnityEngine;

public class DraggableObj : MonoBehaviour {
	protected dishImage sprite;
	protected Vector3 startPos;
	protected SceneSlot mySlot;
	protected Transform trans_body;
	protected bool bCanDrag = true;

	protected void Awake(){
		DoAwake ();
	}
	protected void Start(){
		DoStart ();
	}
	protected void DoAwake(){
        FindBodyTransform();
    }
	protected void DoStart(){
		startPos = gameObject.transform.position;
	}
	protected void FindBodyTransform(){
		if (trans_body == null)
        {
            trans_body = gameObject.transform.Find ("body");
        }
	}
	public void ResetPos(){
		gameObject.layer = 9;
        transform.position = startPos;
	}
	public SceneSlot MySlot{
		get{ return mySlot; }
		// A non-null value marks the new slot taken and does not touch the previous one; only
		// assigning null frees the previous slot.
		set{
			SceneSlot preSlot = mySlot;
			mySlot = value;
			if (value != null) {
				mySlot.bTaken = true;
			} else {
				if (preSlot != null) {
					preSlot.bTaken = false;
				}
			}
		}
	}
	public virtual void InitSprite(){
	}
	public virtual bool Show{
		get{
            FindBodyTransform();
            return trans_body.gameObject.activeSelf;
		}
		set{
            FindBodyTransform();
            trans_body.gameObject.SetActive(value);
		}
	}
    public bool CanDrag{
        get{ return bCanDrag; }
        set{ bCanDrag = value; }
    }
}
