/*
 * Letterboxes the scene when the window is narrower than 1.6:1: camera viewports shrink to a
 * vertically centred 16:9 band and the UI aspect fitters are enabled. Otherwise the fitters are
 * disabled and the viewports are reset. Cameras and fitters are collected once in Start, and
 * Update reruns SetUp whenever the screen size changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraAspectRatio : MonoBehaviour
{
    Camera[] cameras;
    AspectRatioFitter[] aspectFitters;
    int lastWidth;
    int lastHeight;
   
    void Start()
    {
        cameras = FindObjectsOfType<Camera>();
        aspectFitters = FindObjectsOfType<AspectRatioFitter>();
        SetUp();
    }

    void Update()
    {
        // lastWidth and lastHeight start at zero, so the first Update calls SetUp once more.
        if (lastWidth != Screen.width || lastHeight != Screen.height)
        {
            // Handle Resizing
            SetUp();
        }
        lastWidth = Screen.width;
        lastHeight = Screen.height;
    }

    void SetUp()
    {
        float maxAspect = 16.0f / 9.0f;
        float minAspect = 1.6f;

        float windowaspect = (float)Screen.width / Screen.height;
        // Fraction of the window height that a full-width 16:9 band needs; for a 4:3 window, 1.333
        // / 1.778 = 0.75.
        float scaleheight = windowaspect / maxAspect;

        if (windowaspect < minAspect)
        {
            // Screen is narrower than our minimum aspect
            foreach(AspectRatioFitter aspectFitter in aspectFitters)
            {
                aspectFitter.enabled = true;
                aspectFitter.aspectRatio = maxAspect;
            }

            foreach (Camera camera in cameras)
            {
                // Cameras at depth -3 or lower keep their viewport.
                if (camera.depth > -3) {
                    // Enable Vertical Borders
                    Rect rect = camera.rect;

                    rect.width = 1f;
                    rect.height = scaleheight;
                    rect.x = 0;
                    // Centres the band: with scaleheight 0.75, the bars above and below are each
                    // 0.125 of the height.
                    rect.y = (1f - scaleheight) / 2f;

                    camera.rect = rect;
                }
            }
        }
        else
        {
            foreach (AspectRatioFitter aspectFitter in aspectFitters)
            {
                aspectFitter.enabled = false;
            }
            // Remove borders on the sides

            foreach (Camera camera in cameras)
            {
                Rect rect = camera.rect;
                rect.width = Screen.width;
                rect.height = Screen.height;
                rect.x = 0;
                rect.y = 0;

                camera.rect = rect; 
            }
        }
    }
}
