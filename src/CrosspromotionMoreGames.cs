/*
 * Drives a more-games button that opens the offerwall panel under CanvasPromotion and can cycle
 * its icon through the promoted apps. Start loads the promotion data if needed, copies the
 * platform's list and wires the button on the first child. It then finds the
 * CrosspromotionMenuManager and the offerwall, and it hides the button when promotion is off or
 * either one is missing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CrosspromotionMoreGames : MonoBehaviour 
{
    List<AppPromotion> apps;

    int numberOfApps;

    public RawImage Icon;

    private CrosspromotionMenuManager promoCanvas;
    private GameObject offerwall;

    /// <summary>
    /// A value of -1 means no icon has been shown yet, so the first ChangeMoreGamesIcon call shows
    /// app 0.
    /// </summary>
    private int currentAppIndex = -1;

    void Start()
    {
        if (!Crosspromotion.crossPromoLoaded)
            Crosspromotion.Instance.LoadPromotion();

        if (Crosspromotion.Instance.promotionData.promotionActive == CrossPromotionSetup.promoActive.On)
        {
            if (Crosspromotion.Instance.promotionData.Platform == CrossPromotionSetup.Platforms.Android)
            {
                apps = new List<AppPromotion>(Crosspromotion.Instance.promotionData.promotionGP);
            }
            else
            {
                apps = new List<AppPromotion>(Crosspromotion.Instance.promotionData.promotionIOS);
            }

            numberOfApps = apps.Count;
            // The button wired here is the first child's, and OnDestroy removes its listeners from
            // the same child.
            transform.GetChild(0).GetComponent<Button>().onClick.AddListener(ShowPromotionOfferwall);
        }
        else
        {
            gameObject.SetActive(false);
        }

        if (GameObject.Find("CanvasPromotion") != null)
        {
            if (GameObject.Find("CanvasPromotion").GetComponent<CrosspromotionMenuManager>() != null)
            {
                promoCanvas = GameObject.Find("CanvasPromotion").GetComponent<CrosspromotionMenuManager>();
            }
            else
            {
                Debug.LogError("Crosspromotion error. Objekat sa imenom CanvasPromotion nema na sebi CrosspromotionMenuManager komponentu");
            }
        }
        else
        {
            Debug.LogError("Crosspromotion error. Ne postoji na sceni objekat koji se zove CanvasPromotion");
            gameObject.SetActive(false);
        }

        // This is checked separately from the manager, so a canvas that has the manager but lacks
        // the CrossPromotionOfferwall child also hides the button.
        if (GameObject.Find("CanvasPromotion") != null && GameObject.Find("CanvasPromotion").transform.FindChild("CrossPromotionOfferwall") != null)
        {
            offerwall = GameObject.Find("CanvasPromotion").transform.FindChild("CrossPromotionOfferwall").gameObject;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void ChangeMoreGamesIcon()
    {
        // The index wraps: with 3 apps it goes -1, 0, 1, 2, 0. Unlike the other screens, the
        // running app's own entry is not skipped here.
        if (currentAppIndex >= numberOfApps - 1 || currentAppIndex < 0)
        {
            currentAppIndex = 0;
        }
        else
        {
            currentAppIndex++;
        }

        Icon.texture = apps[currentAppIndex].appIcon;
    }

    public void ClosePromotionOfferwall()
    {
        promoCanvas.CloseMenu(offerwall);
    }

    public void ShowPromotionOfferwall()
    {
        if (Crosspromotion.Instance.promotionData.promotionActive == CrossPromotionSetup.promoActive.On)
            promoCanvas.ShowMenu(offerwall);
    }

    void OnDestroy()
    {
        transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
    }
}
