using UnityEngine;

public class starBarItem : MonoBehaviour 
{
    public GameObject[] starGroup;
    public int star;

    public void Init(int stars)
    {
        // Index 0 is the first star; this only turns the chosen group on and never turns others
        // off.
        this.star = stars;
        //0 star is the first star
        starGroup[stars].SetActive(true);
    }
}
