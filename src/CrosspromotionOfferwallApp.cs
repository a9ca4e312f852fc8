/*
 * Makes one offerwall tile open its app's store page when tapped. CrosspromotionOfferwall sets the
 * bundle through the write-only property right after creating the tile, and the referral tags
 * these clicks with utm_medium=Offerwall.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class CrosspromotionOfferwallApp : MonoBehaviour 
{
    private string referral = "&referrer=utm_source=";
    public Text appName;

    string bundleID;
    public string bundle
    {
        set
        {
            bundleID = value;
        }
    }

    void Awake()
    {
        this.referral = this.referral + Application.bundleIdentifier + "&utm_medium=Offerwall";
        GetComponent<Button>().onClick.AddListener(OpenApp);
    }

    void OpenApp()
    {
        if (Application.isEditor)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + bundleID + referral);
        }
        else
        {
            // Outside the editor only Android opens a link, so elsewhere a tap does nothing.
            if (Crosspromotion.Instance.promotionData.Platform == CrossPromotionSetup.Platforms.Android)
            {
                Application.OpenURL("market://details?id=" + bundleID + referral);
            }
        }
    }

    void OnDestroy()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
    }
}
