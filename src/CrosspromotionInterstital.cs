/*
 * Shows a full-screen ad for one randomly chosen promoted app other than the running app, and
 * opens that app's store page when the cover is tapped. Awake makes sure Crosspromotion and its
 * data are loaded, copies the platform's app list and picks the first app. Closing the screen
 * through CrosspromotionMenuManager picks a new app for the next showing. The referral suffix is
 * built once in Awake and appended to every link opened.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CrosspromotionMenu))]
public class CrosspromotionInterstital : MonoBehaviour
{
    private string referral = "&referrer=utm_source=";
    string bundleID;
    /// <summary>
    /// Awake never runs on an object that has not yet been active, so the getter can also find the
    /// component as the CrosspromotionInterstital child of the CanvasPromotion object.
    /// </summary>
    private static CrosspromotionInterstital instance;

    public static CrosspromotionInterstital Instance
    {
        get
        {
            if (instance == null)
                instance = GameObject.Find("CanvasPromotion").transform.FindChild("CrosspromotionInterstital").GetComponent<CrosspromotionInterstital>();

            return instance;
        }
    }

    public RawImage cover;
    public Button exitButton;

    System.Collections.Generic.List<AppPromotion> apps;

    int numberOfApps;


    void Awake()
    {
        instance = this;

        // Editor only: when no Crosspromotion exists, one is created with the offline setup asset
        // from Resources, and an error is logged if that asset cannot be loaded.
        if (Application.isEditor)
        {
            if (Crosspromotion.Instance == null)
            {
                GameObject crossPromotion = new GameObject();
                crossPromotion.AddComponent<Crosspromotion>();
                crossPromotion.name = "Crosspromotion";
                crossPromotion.GetComponent<Crosspromotion>().promotionData = Resources.Load<CrossPromotionSetup>(Crosspromotion.offlinePromotionPath);

                if (crossPromotion.GetComponent<Crosspromotion>().promotionData == null)
                {
                    Debug.LogError("Crosspromotion error. SO za offline promociju se ne nalazi na odgovarajucoj putanji Resources/" + Crosspromotion.offlinePromotionPath);
                }
            }
        }

        if (!Crosspromotion.crossPromoLoaded)
            Crosspromotion.Instance.LoadPromotion();

        // When promotion is off, apps stays null and no app is picked, and
        // ShowPromotionInterstital also refuses to open the screen.
        if (Crosspromotion.Instance.promotionData.promotionActive == CrossPromotionSetup.promoActive.On)
        {
            if (Crosspromotion.Instance.promotionData.Platform == CrossPromotionSetup.Platforms.Android)
            {
                // Any platform value other than Android, Empty included, takes the iOS list, and
                // the list is copied into a new List.
                apps = new System.Collections.Generic.List<AppPromotion>(Crosspromotion.Instance.promotionData.promotionGP);
            }
            else
            {
                apps = new System.Collections.Generic.List<AppPromotion>(Crosspromotion.Instance.promotionData.promotionIOS);
            }

            numberOfApps = apps.Count;
            SetApp();
        }

        // For example, bundle "com.a.b" gives
        // "&referrer=utm_source=com.a.b&utm_medium=Interstital". Here utm_medium marks
        // which screen the click came from.
        this.referral = this.referral + Application.bundleIdentifier + "&utm_medium=Interstital";
        cover.GetComponent<Button>().onClick.AddListener(OpenApp);
        exitButton.onClick.AddListener(ClosePromotionInterstital);
    }

    void OpenApp()
    {
        if (Application.isEditor)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + bundleID + referral);
        }
        else
        {
            // Outside the editor only Android opens a link, so on other platforms a tap does
            // nothing.
            if (Crosspromotion.Instance.promotionData.Platform == CrossPromotionSetup.Platforms.Android)
            {
                Application.OpenURL("market://details?id=" + bundleID + referral);
            }
        }
    }

    void OnDestroy()
    {
        cover.GetComponent<Button>().onClick.RemoveAllListeners();
        exitButton.onClick.RemoveAllListeners();
    }

    public void ClosePromotionInterstital()
    {
        transform.parent.GetComponent<CrosspromotionMenuManager>().CloseMenu(this.gameObject);
        SetApp();
    }

    public void ShowPromotionInterstital()
    {
        if (Crosspromotion.Instance.promotionData.promotionActive == CrossPromotionSetup.promoActive.On)
            transform.parent.GetComponent<CrosspromotionMenuManager>().ShowMenu(this.gameObject);
    }

    void SetApp()
    {
        // The int overload of Random.Range excludes the upper bound, so with 4 apps the index is 0
        // to 3.
        int indexOfApp = Random.Range(0, numberOfApps);

        // A 1920x1080 screen gets the landscape art, while a square or taller screen gets the
        // portrait art.
        if (Screen.width > Screen.height)
        {
            cover.texture = apps[indexOfApp].appInterstitialLandscape;
        }
        else
        {
            cover.texture = apps[indexOfApp].appInterstitialPortrait;
        }

        // If the pick is the running app's own bundle, a fresh random pick is made and its texture
        // replaces the one set above.
        if (apps[indexOfApp].appBundle == Application.bundleIdentifier)
        {
            SetApp();
        }
        else
        {
            bundleID = apps[indexOfApp].appBundle;
        }
    }
}
