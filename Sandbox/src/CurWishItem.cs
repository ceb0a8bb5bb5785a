/*
 * Toggles a wish entry's done mark by enabling or disabling its sprite.
 */
using UnityEngine;

public class CurWishItem : MonoBehaviour {
    
    public UISprite done;

    public void Init(string name, bool bDone)
    {
        done.enabled = bDone;
    }
}
