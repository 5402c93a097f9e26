using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Hands out the texts of the chosen language by key. Each language is one file of key=value lines in
/// StreamingAssets; the object is kept across scene loads.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;

    public event Action OnLocaleChanged;

    private static readonly string[] languageFiles = { "en.txt", "de.txt" };

    private Dictionary<string, string> localizedText;
    private bool isReady = false;
    private int language = 0;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        LoadLocalizedText(languageFiles[language]);
    }

    /// <summary>
    /// 0 is English, 1 German; setting it loads that language's texts.
    /// </summary>
    public int Language
    {
        get { return language; }
        set
        {
            language = value;
            LoadLocalizedText(languageFiles[language]);
            if (OnLocaleChanged != null)
            {
                OnLocaleChanged();
            }
        }
    }

    public void LoadLocalizedText(string fileName)
    {
        localizedText = new Dictionary<string, string>();

        foreach (string line in File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, fileName)))
        {
            int split = line.IndexOf('=');
            if (split > 0)
            {
                localizedText[line.Substring(0, split)] = line.Substring(split + 1);
            }
        }

        isReady = true;
    }

    /// <summary>
    /// A key without a text gives back the key.
    /// </summary>
    public string GetLocalizedValue(string key)
    {
        string value;
        return localizedText.TryGetValue(key, out value) ? value : key;
    }

    public bool GetIsReady()
    {
        return isReady;
    }
}
