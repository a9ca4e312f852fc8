using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the scene and its prefabs would hold, built in code with the names the scripts look up.
/// The example and the tests both build their scene here.
/// </summary>
public class PromotionScene
{
    static GameObject[] roots = new GameObject[0];

    public CrosspromotionInterstital interstitial;
    public CrosspromotionOfferwall offerwall;
    public CrosspromotionMoreGames moreGames;

    /// <summary>
    /// Takes the last scene out and loads a new one, as a fresh start of the game would. Given
    /// settings, the scene holds a "Crosspromotion" loader with them assigned, as a device build's
    /// does; given none, it holds no loader, as in the editor.
    /// </summary>
    public static PromotionScene Build(CrossPromotionSetup settings)
    {
        foreach (GameObject root in roots)
            Object.Destroy(root);
        if (Crosspromotion.Instance != null)
            Object.Destroy(Crosspromotion.Instance.gameObject);
        Crosspromotion.crossPromoLoaded = false;

        if (settings != null)
            new GameObject("Crosspromotion").AddComponent<Crosspromotion>().promotionData = settings;

        var scene = new PromotionScene();
        GameObject canvas = new GameObject("CanvasPromotion");
        canvas.SetActive(false);
        canvas.AddComponent<CrosspromotionMenuManager>();

        GameObject interstitial = Child(canvas, "CrosspromotionInterstital");
        scene.interstitial = interstitial.AddComponent<CrosspromotionInterstital>();
        scene.interstitial.cover = Child(interstitial, "Cover").AddComponent<RawImage>();
        scene.interstitial.cover.gameObject.AddComponent<Button>();
        scene.interstitial.exitButton = Child(interstitial, "Exit").AddComponent<Button>();

        GameObject offerwallObject = Child(canvas, "CrossPromotionOfferwall");
        CrosspromotionOfferwall offerwall = scene.offerwall = offerwallObject.AddComponent<CrosspromotionOfferwall>();
        offerwall.ContentUp = Child(offerwallObject, "ContentUp").transform;
        offerwall.ContentDown = Child(offerwallObject, "ContentDown").transform;
        offerwall.Next = ImageButton(offerwallObject, "Next");
        offerwall.Previous = ImageButton(offerwallObject, "Previous");
        offerwall.PromoApp = ImageButton(offerwallObject, "PromoApp");
        offerwall.ExitOfferwall = ImageButton(offerwallObject, "ExitOfferwall");
        offerwall.cover = Child(offerwallObject, "Cover").AddComponent<RawImage>();
        offerwall.appName = Child(offerwallObject, "AppName").AddComponent<Text>();
        offerwall.appIcon = Child(offerwallObject, "AppIcon").AddComponent<RawImage>();

        // The entry prefab is an asset: it waits under a hidden holder, out of the scene's reach.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject entry = offerwall.appPrefab = Child(prefabs, "App");
        Child(entry, "Icon").AddComponent<RawImage>();
        entry.AddComponent<CrosspromotionOfferwallApp>().appName = Child(entry, "Name").AddComponent<Text>();

        GameObject moreGames = new GameObject("MoreGames");
        moreGames.SetActive(false);
        Child(moreGames, "Button").AddComponent<Button>();
        scene.moreGames = moreGames.AddComponent<CrosspromotionMoreGames>();
        scene.moreGames.Icon = Child(moreGames, "Icon").AddComponent<RawImage>();

        roots = new[] { canvas, prefabs, moreGames };
        canvas.SetActive(true);
        moreGames.SetActive(true);
        return scene;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static Button ImageButton(GameObject parent, string name)
    {
        GameObject button = Child(parent, name);
        button.AddComponent<Image>();
        return button.AddComponent<Button>();
    }
}
