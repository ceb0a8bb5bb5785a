/*
 * Switches the scene's weather effect by an integer code: 1 shows rain, 2 shows snow and 3 shows
 * flowers. Any other code shows no effect.
 */
using UnityEngine;

public class weatherController : MonoBehaviour
{
    public GameObject rain;
    public GameObject snow;
    public GameObject flower;
    public MeshRenderer bgRender;
    public void SetWeather(int weather)
    {
        // Every effect is hidden first, so no more than one stays active.
        if (rain != null)
            rain.SetActive(false);
        if (snow != null)
            snow.SetActive(false);
        if (flower != null)
            flower.SetActive(false);
        if(weather == 1)
        {
            rain.SetActive(true);
            // Rain and snow dim the background to grey at 0.7. Flowers and the no-effect case set
            // it back to white.
            if(bgRender!=null)
                bgRender.material.color = new Color(0.7f, 0.7f, 0.7f);
        }
        else if(weather == 2)
        {
            snow.SetActive(true);
            if(bgRender!=null)
                bgRender.material.color = new Color(0.7f, 0.7f, 0.7f);
        }
        else if(weather == 3)
        {
            flower.SetActive(true);
            if(bgRender!=null)
                bgRender.material.color = new Color(1f, 1f, 1f);
        }
        else
        {
            if (bgRender != null)
                bgRender.material.color = new Color(1f, 1f, 1f);
        }
        
    }
}
