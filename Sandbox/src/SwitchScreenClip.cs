using UnityEngine;

/// <summary>
/// The spotlight of the tutorial mask: a rectangle around the target that the material of the
/// UITexture it sits on leaves clear. StartTween moves it to a new target, padding around it, over
/// duration.
/// </summary>
public class SwitchScreenClip : MonoBehaviour
{
    public float padding = 10f;
    public float duration = 0.3f;

    UITexture texture;
    Vector4 from;
    Vector4 to;
    float elapsed = -1f;

    void Awake()
    {
        texture = GetComponent<UITexture>();
    }

    public void StartTween(Vector3 pos, Vector2 size)
    {
        from = Clip;
        to = new Vector4(pos.x, pos.y, size.x + padding * 2f, size.y + padding * 2f);
        elapsed = 0f;
    }

    Vector4 Clip
    {
        get { return texture != null && texture.material != null ? texture.material.GetVector("_Clip") : Vector4.zero; }
        set
        {
            if (texture != null && texture.material != null)
            {
                texture.material.SetVector("_Clip", value);
            }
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
        Clip = Vector4.Lerp(from, to, t);
        if (t >= 1f)
        {
            elapsed = -1f;
        }
    }
}
