/*
 * When attached to a camera, it passes each rendered image through glowMat. If bBlink is set,
 * iTween ping-pongs the material's _GlowFactor between 0 and maxGlowFactor, taking one second each
 * way.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class glowEffect : MonoBehaviour
{
	public Material glowMat;
	public float maxGlowFactor = 1.0f;
	public bool bBlink = false;
	
	void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
	{
		Graphics.Blit(sourceTexture, destTexture, glowMat);
	}
	
	void Start()
	{
		if (bBlink) {
			glowBlink();
		}
	}
	
	void glowBlink()
	{
		iTween.ValueTo(gameObject, iTween.Hash ("from", 0 ,"to",maxGlowFactor,"onupdate","UpdateFadeIn","easetype","linear","looptype", "pingpong","time",1));
	}
	
	void UpdateFadeIn(float v)
	{
		glowMat.SetFloat("_GlowFactor", v);
	}
}
