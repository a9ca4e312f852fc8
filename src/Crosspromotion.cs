using UnityEngine;

/// <summary>
/// The loader, on the object "Crosspromotion". It holds the promotion settings that every screen
/// reads. A device build's scene holds it with the settings asset assigned; in the editor the
/// screens build it from the offline asset under Resources.
/// </summary>
public class Crosspromotion : MonoBehaviour
{
    /// <summary>
    /// The offline settings asset's path under Resources.
    /// </summary>
    public static string offlinePromotionPath = "Crosspromotion/OfflinePromotion";
    public static bool crossPromoLoaded = false;

    /// <summary>
    /// Null until a loader awakes.
    /// </summary>
    public static Crosspromotion Instance { get; private set; }

    public CrossPromotionSetup promotionData;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Keeps the asset assigned to the loader, else takes the offline one, and marks the promotion
    /// loaded.
    /// </summary>
    public void LoadPromotion()
    {
        if (promotionData == null)
            promotionData = Resources.Load<CrossPromotionSetup>(offlinePromotionPath);

        crossPromoLoaded = true;
    }
}
