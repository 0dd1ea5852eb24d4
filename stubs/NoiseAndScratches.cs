// Stand-in for the standard assets' NoiseAndScratches image effect. Not the effect: a plain stand-in holding its
// four intensities; nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class NoiseAndScratches : UnityEngine.MonoBehaviour
    {
        public float grainIntensityMin;
        public float grainIntensityMax;
        public float scratchIntensityMin;
        public float scratchIntensityMax;
    }
}
