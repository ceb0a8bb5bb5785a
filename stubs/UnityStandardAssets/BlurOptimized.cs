// Stand-in for Unity's Standard Assets image effect BlurOptimized: a camera component that the
// game turns on; nothing is drawn, so nothing is blurred.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour { }
}
