/*
 * Builds the offerwall: a featured app with cover, name and icon that Next and Previous step
 * through, plus two rows of app tiles made from a prefab. Start loads the promotion data if
 * needed, copies the platform's list without the running app, splits it between the rows and shows
 * the first featured app, and it builds nothing when promotion is off. Each tile is a
 * CrosspromotionOfferwallApp that opens its own store link, while the PromoApp button opens the
 * link for the app held in bundle. Opening and closing go through the CrosspromotionMenuManager on
 * the parent.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(CrosspromotionMenu))]
public class CrosspromotionOfferwall : MonoBehaviour 
{
    private string referral = "&referrer=utm_source=";
    [Header("Scroll Content")]
    public Transform ContentUp;
    public Transform ContentDown;

    [Header("Buttons")]
    [Space]
    public Button Next;
    public Button Previous;
    public Button PromoApp;
    public Button ExitOfferwall;

    [Space]
    [Header("Prefab App")]
    public GameObject appPrefab;

    [Header("Promo App reference")]
    [Space]
    public RawImage cover;
    public Text appName;
    public RawImage appIcon;

    /// <summary>
    /// This indexes apps after the running app has been removed, and NextApp keeps it within 0 to
    /// numberOfApps - 1.
    /// </summary>
    private int currentFeaturedIndex = 0;
    string bundle;

    List<AppPromotion> apps;

    int numberOfApps;
    int firstRowNumberOfApps;
    int secondRowNumberOfApps;

    void Start()
    {
        // Editor only: when no Crosspromotion exists, one is created with the offline setup asset,
        // and an error is logged if the asset is missing.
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

        if (Crosspromotion.Instance.promotionData.promotionActive == CrossPromotionSetup.promoActive.On)
        {
            // The referral is built only when promotion is on, and it tags featured clicks with
            // utm_medium=OfferwallPromoApp, apart from the tiles' Offerwall tag.
            this.referral = this.referral + Application.bundleIdentifier + "&utm_medium=OfferwallPromoApp";
            PromoApp.onClick.AddListener(OpenPromoApp);

            if (Crosspromotion.Instance.promotionData.Platform == CrossPromotionSetup.Platforms.Android)
            {
                apps = new List<AppPromotion>(Crosspromotion.Instance.promotionData.promotionGP);
            }
            else
            {
                apps = new List<AppPromotion>(Crosspromotion.Instance.promotionData.promotionIOS);
            }

            // The loop walks backwards so that a removal cannot shift entries not yet checked, and
            // every entry with the running app's bundle is removed, duplicates included.
            for (int i = apps.Count - 1; i >= 0; i--)
            {
                if (apps[i].appBundle == Application.bundleIdentifier)
                {
                    apps.Remove(apps[i]);
                }
            }

            numberOfApps = apps.Count;

            // Integer division puts the odd app in the lower row, so 7 apps give 3 above and 4
            // below.
            firstRowNumberOfApps = numberOfApps / 2;
            secondRowNumberOfApps = numberOfApps - firstRowNumberOfApps;

            for (int i = 0; i < firstRowNumberOfApps; i++)
            {
                GameObject app = Instantiate(appPrefab);
                app.transform.SetParent(ContentUp);
                app.transform.localScale = Vector3.one;
                // SetParent keeps world placement by default, so the prefab's local position and
                // an identity rotation are applied afterwards.
                app.GetComponent<RectTransform>().localPosition = appPrefab.GetComponent<RectTransform>().localPosition;
                app.GetComponent<RectTransform>().localRotation = Quaternion.identity;
                app.name = apps[i].appName;
                app.transform.FindChild("Icon").GetComponent<RawImage>().texture = apps[i].appIcon;
                app.GetComponent<CrosspromotionOfferwallApp>().bundle = apps[i].appBundle;
                app.GetComponent<CrosspromotionOfferwallApp>().appName.text = apps[i].appName;
            }

            for (int i = 0; i < secondRowNumberOfApps; i++)
            {
                GameObject app = Instantiate(appPrefab);
                app.transform.SetParent(ContentDown);
                app.transform.localScale = Vector3.one;
                app.GetComponent<RectTransform>().localPosition = appPrefab.GetComponent<RectTransform>().localPosition;
                app.GetComponent<RectTransform>().localRotation = Quaternion.identity;
                // The second row continues where the first stopped: with 3 apps in the first row,
                // tile i here uses apps[3 + i].
                app.name = apps[firstRowNumberOfApps + i].appName;
                app.transform.FindChild("Icon").GetComponent<RawImage>().texture = apps[firstRowNumberOfApps + i].appIcon;
                app.GetComponent<CrosspromotionOfferwallApp>().bundle = apps[firstRowNumberOfApps + i].appBundle;
                app.GetComponent<CrosspromotionOfferwallApp>().appName.text = apps[firstRowNumberOfApps + i].appName;
            }

            // Each row is shifted by 182.5 per tile, so a row of 4 tiles starts at x = 730.
            ContentUp.GetComponent<RectTransform>().anchoredPosition = new Vector2(182.5f * firstRowNumberOfApps, 0);
            ContentDown.GetComponent<RectTransform>().anchoredPosition = new Vector2(182.5f * secondRowNumberOfApps, 0);

            ExitOfferwall.onClick.AddListener(ClosePromotionOfferwall);
            Next.onClick.AddListener(delegate { NextApp(true); });
            Previous.onClick.AddListener(delegate { NextApp(false); });

            // An out-of-range featured index falls back to the first app before it is shown.
            if (currentFeaturedIndex > numberOfApps - 1 || currentFeaturedIndex < 0)
            {
                currentFeaturedIndex = 0;
            }

            ChangePromoApp(currentFeaturedIndex);

            // With a single app both checks hold, so Previous and Next both start disabled and
            // gray.
            if (currentFeaturedIndex == 0)
            {
                Previous.interactable = false;
                Previous.GetComponent<Image>().color = Color.gray;
            }
            if (currentFeaturedIndex == numberOfApps - 1)
            {
                Next.interactable = false;
                Next.GetComponent<Image>().color = Color.gray;
            }
        }
    }

    void NextApp(bool forward)
    {
        if (forward)
        {
            if (currentFeaturedIndex < numberOfApps - 1)
            {
                currentFeaturedIndex++;
                ChangePromoApp(currentFeaturedIndex);
            }

            // Index 1 after a forward step means the step left index 0, so Previous is re-enabled.
            // With 2 apps the same step also disables Next below.
            if (currentFeaturedIndex == 1)
            {
                Previous.interactable = true;
                Previous.GetComponent<Image>().color = Color.white;
            }
            if (currentFeaturedIndex == numberOfApps - 1)
            {
                Next.interactable = false;
                Next.GetComponent<Image>().color = Color.gray;
            }
        }
        else
        {
            // Next is re-enabled before the step back from the last index, because the check is
            // against the index before it drops.
            if (currentFeaturedIndex == numberOfApps - 1)
            {
                Next.interactable = true;
                Next.GetComponent<Image>().color = Color.white;
            }
            if (currentFeaturedIndex > 0)
            {
                currentFeaturedIndex--;
                ChangePromoApp(currentFeaturedIndex);
            }

            if (currentFeaturedIndex == 0)
            {
                Previous.interactable = false;
                Previous.GetComponent<Image>().color = Color.gray;
            }
        }
    }

    private void ChangePromoApp(int index)
    {
        // The featured cover always uses the landscape art, whatever the screen shape.
        cover.texture = apps[index].appInterstitialLandscape;
        appName.text = apps[index].appName;
        appIcon.texture = apps[index].appIcon;
        bundle = apps[index].appBundle;
    }

    void OpenPromoApp()
    {
        if (Application.isEditor)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + bundle + referral);
        }
        else
        {
            // Outside the editor only Android opens a link.
            if (Crosspromotion.Instance.promotionData.Platform == CrossPromotionSetup.Platforms.Android)
            {
                Application.OpenURL("market://details?id=" + bundle + referral);
            }
        }
    }

    public void ClosePromotionOfferwall()
    {
        transform.parent.GetComponent<CrosspromotionMenuManager>().CloseMenu(this.gameObject);
    }

    public void ShowPromotionOfferwall()
    {
        if (Crosspromotion.Instance.promotionData.promotionActive == CrossPromotionSetup.promoActive.On)
            transform.parent.GetComponent<CrosspromotionMenuManager>().ShowMenu(this.gameObject);
    }

    void OnDestroy()
    {
        Next.onClick.RemoveAllListeners();
        Previous.onClick.RemoveAllListeners();
    }
}
