/*
 * Camera image effect that swirls the rendered image around a point, handing the base class's
 * material and its angle, center and radius to ImageEffects.RenderDistortion for every frame.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [ExecuteInEditMode]
    [AddComponentMenu ("Image Effects/Displacement/Vortex")]
    public class Vortex : ImageEffectBase
    {
        public Vector2 radius = new Vector2 (0.4F, 0.4F);
        /// <summary>
        /// Unlike Twirl, no Range attribute bounds this angle in the inspector.
        /// </summary>
        public float angle = 50;
        /// <summary>
        /// Swirl center in normalized 0..1 screen coordinates; (0.5, 0.5) is the middle of the
        /// screen.
        /// </summary>
        public Vector2 center = new Vector2 (0.5F, 0.5F);

        // Called by the camera to apply the image effect
        void OnRenderImage (RenderTexture source, RenderTexture destination) {
            ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
        }
    }
}
