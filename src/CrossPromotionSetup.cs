/*
 * Holds the cross-promotion settings as an editable ScriptableObject asset: an on/off switch, the
 * target platform, and for each platform an account choice, an app category and a list of
 * AppPromotion entries. The interstitial, more-games and offerwall components read promotionActive
 * and Platform to decide whether to show anything and which list to copy.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CrossPromotionSetup : ScriptableObject
{
    public enum promoActive
    {
        Off,
        On
    }

    /// <summary>
    /// Header and Space attributes only change how the Inspector lays out these fields.
    /// </summary>
    [Header("General Settings")]
    [Space(10)]
    public promoActive promotionActive;
    public enum Platforms
    {
        Empty,
        Android,
        iOS
    }
    public Platforms Platform;

    public enum naloziAndroid
    {
        Empty,
        SymeVik,
        WelbeVel,
        InteractiveStoryGames,
        ArcadeGameRoom
    }

    [Space(10)]
    [Space(15)]
    [Header("Android Settings")]
    public naloziAndroid AccountGP;

    public enum AppCategories
    {
        Empty,
        Beauty,
        Doctor,
        Food,
        Casual,
        Story,
        Arcade,
        Adventure,
        Puzzle
    }
    public AppCategories AppCategoryGP;

    public List<AppPromotion> promotionGP = new List<AppPromotion>();

    [Space(15)]
    [Space(20)]
    [Header("iOS Settings")]
    public naloziIOS AccountIOS;

    public enum naloziIOS
    {
        Empty,
        QuadeZa,
        PelveLio,
        Selrivia
    }

    public AppCategories AppCategoryIOS;

    public List<AppPromotion> promotionIOS = new List<AppPromotion>();

    /// <summary>
    /// Static, so it is shared by every instance and is not saved into the asset.
    /// </summary>
    public static bool allOK = false;
}
