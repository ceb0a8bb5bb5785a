/*
 * Polls the particle system, children included, every half second after each enable; once nothing
 * is alive, it deactivates or destroys the object and ends the coroutine.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;

    void OnEnable()
    {
        StartCoroutine ("CheckIfAlive");
    }
	
	System.Collections.IEnumerator CheckIfAlive ()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.5f);
			if(GetComponent<ParticleSystem>().IsAlive(true)==false)
			{
				if (OnlyDeactivate) 
				{
					this.gameObject.SetActive(false);
				} 
				else 
				{
					GameObject.Destroy(this.gameObject);
				}
				break;
			}
		}
	}
}
