using UnityEngine;

/// <summary>
/// One promoted app in a store's list of the settings asset.
/// </summary>
[System.Serializable]
public class AppPromotion
{
    public string appName;
    public string appBundle;
    public Texture appIcon;
    public Texture appInterstitialLandscape;
    public Texture appInterstitialPortrait;
}
