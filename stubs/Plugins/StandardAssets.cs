// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects.BlurOptimized): a camera component switched on and off; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
    }
}
