// Stand-in for Unity's Standard Assets image effect BlurOptimized: a camera component whose
// settings are kept; nothing is drawn, so nothing is blurred.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public enum BlurType { StandardGauss = 0, SgxGauss = 1 }

    public class BlurOptimized : MonoBehaviour
    {
        [Range(0, 2)]
        public int downsample = 1;
        [Range(0.0f, 10.0f)]
        public float blurSize = 3.0f;
        [Range(1, 4)]
        public int blurIterations = 2;
        public BlurType blurType = BlurType.StandardGauss;
        public Shader blurShader = null;
    }
}
