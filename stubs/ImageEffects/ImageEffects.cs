// Stand-in for the engine's standard image effects (not the effects themselves): components that keep their
// enabled state and draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;
        Material m_Material;
        protected Material material { get { return m_Material ?? (m_Material = new Material(shader)); } }
    }

    public static class ImageEffects
    {
        /// <summary>Draws nothing: there is no renderer here.</summary>
        public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius) { }
    }

    public class Bloom : MonoBehaviour { }
    public class Tonemapping : MonoBehaviour { }
    public class Antialiasing : MonoBehaviour { }
    public class ScreenSpaceAmbientOcclusion : MonoBehaviour { }
    public class DepthOfField : MonoBehaviour { }
    public class GlobalFog : MonoBehaviour { }
}
