/*
 * Sets a SpriteRenderer's sprite, either loaded from Resources by path or passed in directly.
 */
using UnityEngine;

public class dishImage : MonoBehaviour {
    public SpriteRenderer bodyLayer;

	// Use this for initialization
	void Start () {
		
	}

    public void Init(string resName)
    {
        Sprite source = Resources.Load<Sprite>(resName);
        // A missing resource leaves the current sprite unchanged.
        if (source != null)
            bodyLayer.sprite = source;
    }

    public void SetSprite(Sprite s)
    {
        bodyLayer.sprite = s;
    }
}
