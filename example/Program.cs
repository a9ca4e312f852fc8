/*
 * Builds one scene and then drives the promotion screens step by step, printing the scene's state
 * after each step. Main sets the bundle id, the editor flag and the screen size first, then builds
 * the scene, because Build's AddComponent and SetActive run the scripts' Awake and Start right
 * away. Each step goes through Tap, which fires a button's onClick and then calls Show. Show reads
 * the shared scene field and prints which screens are on, plus the featured app and both rows
 * while the offerwall is on. Any OpenURL links print on the same standard output, between these
 * lines.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's and the player's part: loads the scene, shows the interstitial, taps through
/// the offerwall and cycles the more-games icon, printing after each step what is shown. The store
/// links are the lines that OpenURL prints. Arguments: this game's bundle id, then "editor" or
/// "device".
/// </summary>
public static class Program
{
    /// <summary>
    /// Set once in Main and read by Show and Tap, so neither can run before Build returns.
    /// </summary>
    static PromotionScene scene;

    public static void Main(string[] args)
    {
        // At least two arguments are needed, or indexing throws; any second argument other than
        // "editor" counts as a device.
        Application.bundleIdentifier = args[0];
        Application.isEditor = args[1] == "editor";
        Screen.width = 1920;
        Screen.height = 1080;
        // On a device, Load returns null when the JSON file is absent, and Build then adds no
        // loader, just as in editor mode.
        scene = PromotionScene.Build(Application.isEditor ? null : Resources.Load<CrossPromotionSetup>(Crosspromotion.offlinePromotionPath));
        Show("scene loaded");

        CrosspromotionInterstital.Instance.ShowPromotionInterstital();
        Show("ShowPromotionInterstital");
        // Build gave the cover its own Button; the tests expect this tap to print the featured
        // app's store link.
        Tap(scene.interstitial.cover.GetComponent<Button>(), "interstitial cover");
        Tap(scene.interstitial.exitButton, "interstitial exit");

        CrosspromotionOfferwall offerwall = scene.offerwall;
        // Build creates "Button" before "Icon" under MoreGames, so child 0 is the button.
        Tap(scene.moreGames.transform.GetChild(0).GetComponent<Button>(), "More Games");
        // Each loop ends only once the offerwall disables the button at an end of its list, as the
        // tests expect; after both loops the first entry is featured again.
        while (offerwall.Next.interactable)
            Tap(offerwall.Next, "Next");
        while (offerwall.Previous.interactable)
            Tap(offerwall.Previous, "Previous");
        Tap(offerwall.PromoApp, "featured entry");
        // Entries are tapped by child index, top row first; the label uses the entry object's
        // name, while Row prints its app name text instead.
        foreach (Transform row in new[] { offerwall.ContentUp, offerwall.ContentDown })
        {
            for (int i = 0; i < row.childCount; i++)
                Tap(row.GetChild(i).GetComponent<Button>(), "entry " + row.GetChild(i).gameObject.name);
        }
        Tap(offerwall.ExitOfferwall, "offerwall exit");

        // Seven calls, so an app list shorter than seven shows the icon wrapping back to its first
        // app; the tests expect this wrap after the last app.
        for (int i = 0; i < 7; i++)
        {
            scene.moreGames.ChangeMoreGamesIcon();
            Console.WriteLine("* ChangeMoreGamesIcon\n  more games icon: " + Name(scene.moreGames.Icon.texture));
        }
    }

    static void Tap(Button button, string what)
    {
        Console.WriteLine("* tap " + what);
        button.onClick.Invoke();
        Show(null);
    }

    /// <summary>
    /// A null step prints only the state lines, which then sit under the "* tap" line that Tap
    /// wrote.
    /// </summary>
    static void Show(string step)
    {
        if (step != null)
            Console.WriteLine("* " + step);
        CrosspromotionInterstital interstitial = scene.interstitial;
        CrosspromotionOfferwall offerwall = scene.offerwall;
        // On reads activeSelf, so a screen whose parent is inactive still prints "on".
        Console.WriteLine("  screens: interstitial " + On(interstitial.gameObject) + ", offerwall " + On(offerwall.gameObject) + ", more games " + On(scene.moreGames.gameObject));
        if (interstitial.gameObject.activeSelf)
            Console.WriteLine("  interstitial cover: " + Name(interstitial.cover.texture));
        // Nothing more to print while the offerwall is closed.
        if (!offerwall.gameObject.activeSelf)
            return;
        Console.WriteLine("  featured: " + offerwall.appName.text + ", cover " + Name(offerwall.cover.texture) + ", icon " + Name(offerwall.appIcon.texture)
            + "; Previous " + (offerwall.Previous.interactable ? "enabled" : "disabled") + ", Next " + (offerwall.Next.interactable ? "enabled" : "disabled"));
        Row("top", offerwall.ContentUp);
        Row("bottom", offerwall.ContentDown);
    }

    /// <summary>
    /// Prints one row as "name (icon)" pairs in child order; each entry needs an "Icon" child, or
    /// FindChild returns null and the texture read throws.
    /// </summary>
    static void Row(string which, Transform row)
    {
        string entries = "";
        for (int i = 0; i < row.childCount; i++)
        {
            Transform entry = row.GetChild(i);
            entries += (i > 0 ? ", " : "") + entry.GetComponent<CrosspromotionOfferwallApp>().appName.text + " (" + Name(entry.FindChild("Icon").GetComponent<RawImage>().texture) + ")";
        }
        // The tests expect the offset to be 182.5 per entry: 182.5 for one entry, 365 for two.
        Console.WriteLine("  " + which + " row, offset " + row.GetComponent<RectTransform>().anchoredPosition.x + ": " + entries);
    }

    static string On(GameObject screen) => screen.activeSelf ? "on" : "off";

    /// <summary>
    /// The engine's == also treats a destroyed texture as null, so it prints "none".
    /// </summary>
    static string Name(Texture texture) => texture == null ? "none" : texture.name;
}
