using UnityEngine;

/// <summary>
/// A circular cut-out over the screen, drawn by the material of the UITexture it sits on: the
/// circle shrinks to black (StartTween) or opens from black (StartTweenInverse) over duration.
/// </summary>
public class CircleScreenClip : MonoBehaviour
{
    public float duration = 0.5f;
    public float maxRadius = 1.5f;

    UITexture texture;
    float from;
    float to;
    float elapsed = -1f;

    void Awake()
    {
        texture = GetComponent<UITexture>();
    }

    public void StartTween(bool bFromStart)
    {
        Begin(bFromStart ? maxRadius : Radius, 0f);
    }

    public void StartTweenInverse(bool bFromStart)
    {
        Begin(bFromStart ? 0f : Radius, maxRadius);
    }

    float Radius
    {
        get { return texture != null && texture.material != null ? texture.material.GetFloat("_Radius") : maxRadius; }
    }

    void Begin(float fromRadius, float toRadius)
    {
        from = fromRadius;
        to = toRadius;
        elapsed = 0f;
        SetRadius(from);
    }

    void SetRadius(float radius)
    {
        if (texture != null && texture.material != null)
        {
            texture.material.SetFloat("_Radius", radius);
        }
    }

    void Update()
    {
        if (elapsed < 0f)
        {
            return;
        }
        elapsed += Time.deltaTime;
        float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        SetRadius(Mathf.Lerp(from, to, t));
        if (t >= 1f)
        {
            elapsed = -1f;
        }
    }
}
