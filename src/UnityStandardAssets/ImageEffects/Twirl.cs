using System;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [ExecuteInEditMode]
    [AddComponentMenu ("Image Effects/Displacement/Twirl")]
    public class Twirl : ImageEffectBase
    {
        /// <summary>
        /// Twirl area around the center, in normalized screen units on each axis.
        /// </summary>
        public Vector2 radius = new Vector2 (0.3F, 0.3F);
        /// <summary>
        /// The inspector limits the twist to 0..360 degrees.
        /// </summary>
        [Range(0.0f, 360.0f)]
        public float angle = 50F;
        public Vector2 center = new Vector2 (0.5F, 0.5F);

        // Called by the camera to apply the image effect
        void OnRenderImage (RenderTexture source, RenderTexture destination) {
            // Runs for every rendered frame, in edit mode too, and passes the base class's
            // material and these fields to the shared distortion helper.
            ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
        }
    }
}
