/*
 * Applies the stored graphics settings to a camera and its image effects: setup sets the quality
 * level and turns each assigned effect on or off from GameSettings, and skips any that are left
 * unassigned.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class GraphicsSettingScript : MonoBehaviour
{
    public Camera _camera;
    public Bloom bloom;
    public Tonemapping tonemapping;
    public Antialiasing antialiasing;
    public ScreenSpaceAmbientOcclusion ambientOcclusion;
    public DepthOfField dof;
    public GlobalFog fog;

	// Use this for initialization
	void Awake ()
	{
        // Settings are applied here only if the component starts enabled; setup stays public and
        // can be called directly.
        if (this.enabled)
        {
            setup();
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    public void setup()
    {
        QualitySettings.SetQualityLevel(GameSettings.Quality);

        if (this.bloom != null)
        {
            this.bloom.enabled = GameSettings.BloomEnabled;
        }

        if (this.antialiasing != null)
        {
            // This component follows the FXAA setting; the AA setting goes to the camera below.
            this.antialiasing.enabled = GameSettings.FXAAEnabled;
        }

        if (this._camera != null)
        {
            // The HDR setting drives both the camera's HDR flag and the tonemapping component, and
            // the AA setting drives MSAA.
            this._camera.allowHDR = GameSettings.HDREnabled;
            this._camera.allowMSAA = GameSettings.AntialiasingEnabled;
        }

        if (this.tonemapping != null)
        {
            this.tonemapping.enabled = GameSettings.HDREnabled;
        }

        if (this.ambientOcclusion)
        {
            this.ambientOcclusion.enabled = GameSettings.SSAOEnabled;
        }

        if (this.dof)
        {
            this.dof.enabled = GameSettings.DOFEnabled;
        }

        if (this.fog)
        {
            this.fog.enabled = GameSettings.FogEnabled;
        }
    }
}
