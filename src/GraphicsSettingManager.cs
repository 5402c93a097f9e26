/*
 * Binds a settings screen's toggles and quality dropdown to GameSettings. Start shows the stored
 * values and then subscribes handlers, each of which writes its change back at once and plays a
 * click sound. Save writes every control in one pass. The values take effect where
 * GraphicsSettingScript.setup reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using UnityStandardAssets.ImageEffects;

public class GraphicsSettingManager : MonoBehaviour
{

    public Toggle ssao;
    public Toggle hdr;
    public Toggle dof;
    public Toggle aa;
    public Toggle fxaa;
    public Toggle bloom;
    public Toggle fog;
    public Dropdown quality;

    // Use this for initialization
    void Start()
    {
        ssao.isOn = GameSettings.SSAOEnabled;
        hdr.isOn = GameSettings.HDREnabled;
        dof.isOn = GameSettings.DOFEnabled;
        aa.isOn = GameSettings.AntialiasingEnabled;
        fxaa.isOn = GameSettings.FXAAEnabled;
        bloom.isOn = GameSettings.BloomEnabled;
        fog.isOn = GameSettings.FogEnabled;
        
        // Options are appended from the engine's quality level names, so each option's index
        // equals its quality level index as long as the dropdown starts empty; the stored level is
        // then selected by that index.
        quality.AddOptions(new List<string>(QualitySettings.names));
        quality.value = GameSettings.Quality;

        // Registered after the saved values are shown, so showing them saves and clicks nothing.
        ssao.onValueChanged.AddListener(SSAOChanged);
        hdr.onValueChanged.AddListener(HDRChanged);
        dof.onValueChanged.AddListener(DOFChanged);
        aa.onValueChanged.AddListener(AAChanged);
        fxaa.onValueChanged.AddListener(FXAAChanged);
        bloom.onValueChanged.AddListener(BloomChanged);
        fog.onValueChanged.AddListener(FogChanged);
        quality.onValueChanged.AddListener(QualityChanged);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Each handler stores its new value immediately, so changes made through the controls need no
    /// Save call.
    /// </summary>
    private void SSAOChanged(bool value)
    {
        GameSettings.SSAOEnabled = value;
        AudioManager.instance.PlayClick();
    }

    private void AAChanged(bool value)
    {
        AudioManager.instance.PlayClick();

        GameSettings.AntialiasingEnabled = value;
    }

    private void FXAAChanged(bool value)
    {
        AudioManager.instance.PlayClick();

        GameSettings.FXAAEnabled = value;
    }

    private void DOFChanged(bool value)
    {
        AudioManager.instance.PlayClick();

        GameSettings.DOFEnabled = value;
    }

    private void HDRChanged(bool value)
    {
        AudioManager.instance.PlayClick();

        GameSettings.HDREnabled = value;
    }

    private void BloomChanged(bool value)
    {
        AudioManager.instance.PlayClick();

        GameSettings.BloomEnabled = value;
    }

    private void FogChanged(bool value)
    {
        AudioManager.instance.PlayClick();

        GameSettings.FogEnabled = value;
    }

    private void QualityChanged(int value)
    {
        AudioManager.instance.PlayClick();
        GameSettings.Quality = value;
    }

    /// <summary>
    /// Writes every toggle at once.
    /// </summary>
    public void Save()
    {
		// The quality dropdown index is stored along with the toggles.
		GameSettings.Quality = quality.value;
        GameSettings.SSAOEnabled = ssao.isOn;
        GameSettings.AntialiasingEnabled = aa.isOn;
        GameSettings.FXAAEnabled = fxaa.isOn;
        GameSettings.DOFEnabled = dof.isOn;
        GameSettings.HDREnabled = hdr.isOn;
        GameSettings.BloomEnabled = bloom.isOn;
        GameSettings.FogEnabled = fog.isOn;
    }
}
