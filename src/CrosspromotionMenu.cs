using UnityEngine;

/// <summary>
/// A promotion screen. The screen is active when the scene loads, so its Awake runs (in the editor,
/// that builds the loader); it closes here at Start until CrosspromotionMenuManager shows it.
/// </summary>
public class CrosspromotionMenu : MonoBehaviour
{
    void Start()
    {
        gameObject.SetActive(false);
    }
}
