using UnityEngine;

/// <summary>
/// On the object "CanvasPromotion": shows and hides the promotion screens under it.
/// </summary>
public class CrosspromotionMenuManager : MonoBehaviour
{
    public void ShowMenu(GameObject menu)
    {
        menu.SetActive(true);
    }

    public void CloseMenu(GameObject menu)
    {
        menu.SetActive(false);
    }
}
