/*
 * Checks the promotion scripts through what the screens hold and what they print, one fresh scene
 * per test. Every test instance resets the host values in its constructor and routes standard
 * output and standard error into its own writers. OpenURL links therefore collect in opened, and
 * LogError messages collect in errors. Settings makes each app's textures carry its bundle name
 * plus a role, so an assertion on a texture or text name shows which app a screen picked. Tests
 * run one at a time, because Console, Application, Screen and the loader's statics are shared by
 * the whole process.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Platforms = CrossPromotionSetup.Platforms;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads a fresh scene through the example's PromotionScene, with settings it makes, and
/// drives the scripts as a player would. Store links are read from standard output, errors from
/// standard error.
/// </summary>
public class PromotionTests
{
    /// <summary>
    /// This game's own bundle, which the tests mix into the app lists to see where it is skipped.
    /// </summary>
    const string Self = "com.test.self";
    /// <summary>
    /// With one tap per test, the trimmed output is just that one link.
    /// </summary>
    readonly StringWriter opened = new StringWriter();
    readonly StringWriter errors = new StringWriter();

    public PromotionTests()
    {
        // Reset for each test, since some tests switch to editor mode or turn the screen to
        // portrait.
        Application.isEditor = false;
        Application.bundleIdentifier = Self;
        Screen.width = 1920;
        Screen.height = 1080;
        // The console is not restored afterwards, so output keeps going to the last test's
        // writers.
        Console.SetOut(opened);
        Console.SetError(errors);
    }

    /// <summary>
    /// In the editor Android gets the web store link, on a device the market link, and an iOS
    /// device build is expected to print no link text.
    /// </summary>
    [Theory]
    [InlineData(true, Platforms.Android, "https://play.google.com/store/apps/details?id=com.test.other&referrer=utm_source=com.test.self&utm_medium=Interstital")]
    [InlineData(false, Platforms.Android, "market://details?id=com.test.other&referrer=utm_source=com.test.self&utm_medium=Interstital")]
    [InlineData(false, Platforms.iOS, "")]
    public void InterstitialShowsAnotherAppAndOpensItsStorePage(bool editor, Platforms platform, string link)
    {
        Application.isEditor = editor;
        // Self comes first in the list, yet the expected cover is the other app's, so the
        // interstitial must pass over this game's own bundle.
        CrosspromotionInterstital interstitial = PromotionScene.Build(Settings(platform, Self, "com.test.other")).interstitial;

        CrosspromotionInterstital.Instance.ShowPromotionInterstital();
        Assert.True(interstitial.gameObject.activeSelf);
        Assert.Equal("com.test.other landscape", interstitial.cover.texture.name);
        interstitial.cover.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(link, opened.ToString().Trim());

        // The screen turns to portrait before the exit tap, and the test expects the next cover to
        // be chosen at the new size.
        Screen.width = 1080;
        Screen.height = 1920;
        interstitial.exitButton.onClick.Invoke();
        Assert.False(interstitial.gameObject.activeSelf);
        Assert.Equal("com.test.other portrait", interstitial.cover.texture.name);
    }

    [Fact]
    public void OfferwallListsTheOtherAppsInTwoRowsAndStepsTheFeaturedOne()
    {
        // Self is left out, which leaves three apps: one goes in the top row and two in the bottom
        // row.
        CrosspromotionOfferwall offerwall = PromotionScene.Build(Settings(Platforms.Android, "com.test.a", Self, "com.test.b", "com.test.c")).offerwall;
        offerwall.ShowPromotionOfferwall();

        Assert.Equal(new[] { "com.test.a name: com.test.a icon" }, Entries(offerwall.ContentUp));
        Assert.Equal(new[] { "com.test.b name: com.test.b icon", "com.test.c name: com.test.c icon" }, Entries(offerwall.ContentDown));
        // The offset is 182.5 per entry: one entry gives 182.5, two give 365.
        Assert.Equal(182.5f, offerwall.ContentUp.GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Equal(365f, offerwall.ContentDown.GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Equal("com.test.a name", offerwall.appName.text);
        // At the first entry, Previous is expected to be disabled and tinted gray.
        Assert.False(offerwall.Previous.interactable);
        Assert.Equal(Color.gray, offerwall.Previous.GetComponent<Image>().color);

        // Two taps step a, b, c to the last entry, where Next is expected to turn gray.
        offerwall.Next.onClick.Invoke();
        offerwall.Next.onClick.Invoke();
        Assert.Equal("com.test.c landscape", offerwall.cover.texture.name);
        Assert.Equal("com.test.c icon", offerwall.appIcon.texture.name);
        Assert.False(offerwall.Next.interactable);
        Assert.Equal(Color.gray, offerwall.Next.GetComponent<Image>().color);
        Assert.True(offerwall.Previous.interactable);
        offerwall.Previous.onClick.Invoke();
        Assert.Equal("com.test.b name", offerwall.appName.text);
        Assert.True(offerwall.Next.interactable);

        // The featured tap uses the medium OfferwallPromoApp, while an entry tap uses Offerwall.
        offerwall.PromoApp.onClick.Invoke();
        Assert.Equal("market://details?id=com.test.b&referrer=utm_source=com.test.self&utm_medium=OfferwallPromoApp", opened.ToString().Trim());
        offerwall.ExitOfferwall.onClick.Invoke();
        Assert.False(offerwall.gameObject.activeSelf);
    }

    [Fact]
    public void OfferwallEntryOpensItsOwnApp()
    {
        CrosspromotionOfferwall offerwall = PromotionScene.Build(Settings(Platforms.Android, "com.test.a", "com.test.b", "com.test.c")).offerwall;
        offerwall.ShowPromotionOfferwall();

        // With no Self in the list, the bottom row holds b and c, so child 1 is c.
        offerwall.ContentDown.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal("market://details?id=com.test.c&referrer=utm_source=com.test.self&utm_medium=Offerwall", opened.ToString().Trim());
    }

    [Fact]
    public void MoreGamesShowsTheOfferwallAndCyclesItsIcon()
    {
        // Unlike the offerwall, the icon cycle includes Self, and after b it wraps back to Self.
        PromotionScene scene = PromotionScene.Build(Settings(Platforms.Android, Self, "com.test.a", "com.test.b"));

        scene.moreGames.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.True(scene.offerwall.gameObject.activeSelf);
        string[] icons = new string[4];
        for (int i = 0; i < icons.Length; i++)
        {
            scene.moreGames.ChangeMoreGamesIcon();
            icons[i] = scene.moreGames.Icon.texture.name;
        }
        Assert.Equal(new[] { "com.test.self icon", "com.test.a icon", "com.test.b icon", "com.test.self icon" }, icons);
    }

    [Fact]
    public void InTheEditorAScreenBuildsTheLoaderFromTheOfflineAssetOrLogsItsAbsence()
    {
        // With no loader in the scene, the test expects a screen to create one named
        // "Crosspromotion" with the offline data. This needs the offline JSON under Resources
        // beside the test binary; without it, offline is null and the comparison throws.
        Application.isEditor = true;
        PromotionScene.Build(null);
        CrossPromotionSetup offline = Resources.Load<CrossPromotionSetup>(Crosspromotion.offlinePromotionPath);
        Assert.Equal("Crosspromotion", Crosspromotion.Instance.gameObject.name);
        Assert.Equal(offline.promotionGP.Select(app => app.appBundle), Crosspromotion.Instance.promotionData.promotionGP.Select(app => app.appBundle));
        Assert.Empty(errors.ToString());

        // The finally block restores the path even if Build throws, so later tests still load the
        // real asset.
        string path = Crosspromotion.offlinePromotionPath;
        Crosspromotion.offlinePromotionPath = "Crosspromotion/Missing";
        try
        {
            PromotionScene.Build(null);
        }
        finally
        {
            Crosspromotion.offlinePromotionPath = path;
        }
        // The message is expected through LogError, which writes to standard error.
        Assert.Contains("SO za offline promociju se ne nalazi na odgovarajucoj putanji Resources/Crosspromotion/Missing", errors.ToString());
    }

    [Fact]
    public void WithThePromotionOffTheScreensLoadAndShowNothing()
    {
        CrossPromotionSetup settings = Settings(Platforms.Android, "com.test.a", "com.test.b");
        // With the promotion off, every screen is expected to stay closed with no cover set.
        // Showing the offerwall directly through the manager should fill no rows and log no error.
        settings.promotionActive = CrossPromotionSetup.promoActive.Off;
        PromotionScene scene = PromotionScene.Build(settings);

        CrosspromotionInterstital.Instance.ShowPromotionInterstital();
        scene.offerwall.ShowPromotionOfferwall();
        Assert.False(scene.interstitial.gameObject.activeSelf);
        Assert.False(scene.offerwall.gameObject.activeSelf);
        Assert.False(scene.moreGames.gameObject.activeSelf);
        Assert.Null(scene.interstitial.cover.texture);
        // The manager sits on CanvasPromotion, the interstitial's parent.
        scene.interstitial.transform.parent.GetComponent<CrosspromotionMenuManager>().ShowMenu(scene.offerwall.gameObject);
        Assert.Equal(0, scene.offerwall.ContentUp.childCount + scene.offerwall.ContentDown.childCount);
        Assert.Empty(errors.ToString());
    }

    [Theory]
    [InlineData(Platforms.Android, "gp")]
    [InlineData(Platforms.Empty, "ios")]
    public void OnlyAndroidReadsTheGooglePlayList(Platforms platform, string list)
    {
        CrossPromotionSetup settings = Settings(platform, "gp");
        // Settings puts each app in both lists, so the iOS list is replaced whole to give each
        // list its own app.
        settings.promotionIOS = Settings(platform, "ios").promotionIOS;
        PromotionScene scene = PromotionScene.Build(settings);
        scene.offerwall.ShowPromotionOfferwall();
        scene.moreGames.ChangeMoreGamesIcon();

        Assert.Equal(list + " landscape", scene.interstitial.cover.texture.name);
        Assert.Equal(list + " name", scene.offerwall.appName.text);
        Assert.Equal(list + " icon", scene.moreGames.Icon.texture.name);
    }

    /// <summary>
    /// With one or two apps, the last entry is also the first or second one.
    /// </summary>
    [Theory]
    [InlineData("com.test.a")]
    [InlineData("com.test.a", "com.test.b")]
    public void NextIsGreyedAtTheLastEntryWhenThatIsTheFirstOrSecond(params string[] bundles)
    {
        CrosspromotionOfferwall offerwall = PromotionScene.Build(Settings(Platforms.Android, bundles)).offerwall;
        offerwall.ShowPromotionOfferwall();
        // Starting at 1 gives length minus one taps, which lands on the last entry.
        for (int i = 1; i < bundles.Length; i++)
            offerwall.Next.onClick.Invoke();

        Assert.False(offerwall.Next.interactable);
        Assert.Equal(Color.gray, offerwall.Next.GetComponent<Image>().color);
    }

    /// <summary>
    /// Each bundle yields one AppPromotion, added to both the Google Play and the iOS list.
    /// </summary>
    static CrossPromotionSetup Settings(Platforms platform, params string[] bundles)
    {
        var settings = new CrossPromotionSetup { promotionActive = CrossPromotionSetup.promoActive.On, Platform = platform };
        foreach (string bundle in bundles)
        {
            var app = new AppPromotion
            {
                appName = bundle + " name",
                appBundle = bundle,
                appIcon = new Texture { name = bundle + " icon" },
                appInterstitialLandscape = new Texture { name = bundle + " landscape" },
                appInterstitialPortrait = new Texture { name = bundle + " portrait" },
            };
            settings.promotionGP.Add(app);
            settings.promotionIOS.Add(app);
        }
        return settings;
    }

    /// <summary>
    /// Lists each row entry as "name text: icon texture name", in child order.
    /// </summary>
    static string[] Entries(Transform row) =>
        Enumerable.Range(0, row.childCount).Select(i => row.GetChild(i).GetComponent<CrosspromotionOfferwallApp>().appName.text + ": " + row.GetChild(i).FindChild("Icon").GetComponent<RawImage>().texture.name).ToArray();
}
