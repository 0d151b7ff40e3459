using static AdinCube;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sample script.
/// </summary>
public class AdinCubeExample : MonoBehaviour
{
    /// <summary>
    /// Styles are rebuilt on every OnGUI call because GUI.skin can only be read from inside OnGUI.
    /// </summary>
    private GUIStyle buttonStyle;
    private GUIStyle labelStyle;

    void Start()
    {
        // This initializes the SDK with your game's app key
        // Make sure you're using the right key for the platform you're building for
        Screen.fullScreen = false;

        // Both keys are set so the same scene builds for either platform.
        AdinCube.SetAndroidAppKey ("TEST_ANDROID_APP_KEY");
        AdinCube.SetIOSAppKey ("TEST_IOS_APP_KEY");

        // Ask runs in Start, after OnEnable has attached the consent handlers, so its result
        // reaches OnAskCompleted or OnAskError.
        AdinCube.UserConsent.Ask ();

        // Interstitials need to be initialized
        Interstitial.Init ();
    }

    /// <summary>
    /// Handler for when the edit consent button is clicked.
    /// </summary>
    private void OnEditConsent()
    {
        UserConsent.Edit ();
    }
    void OnEnable()
    { 
        // Each subscription here has a matching removal in OnDisable.
        AdinCubeUserConsentEventManager.OnAskCompleted += OnAskCompleted;
        AdinCubeUserConsentEventManager.OnEditCompleted += OnEditCompleted;
        AdinCubeUserConsentEventManager.OnAskError += OnAskError;
        AdinCubeUserConsentEventManager.OnEditError += OnEditError;
    }

    void OnDisable()
    {
        // These are static events, so without this removal they would keep calling handlers on a
        // component from an unloaded scene.
        AdinCubeUserConsentEventManager.OnAskCompleted -= OnAskCompleted;
        AdinCubeUserConsentEventManager.OnEditCompleted -= OnEditCompleted;
        AdinCubeUserConsentEventManager.OnAskError -= OnAskError;
        AdinCubeUserConsentEventManager.OnEditError -= OnEditError;
    }

    /// <summary>
    /// Handler for when my consent is asked.
    /// </summary>
    private void OnAskCompleted(UserConsent.Answer answer)
    {
        // Each handler writes the same text to the native log and to a toast.
        AdinCube.NativeLog ("OnCompleteAskEvent: " + answer.ToString ());
        AdinCube.NativeToast ("OnCompleteAskEvent: " + answer.ToString ());
    }

    /// <summary>
    /// Handler for when an error occurs while asking for my consent.
    /// </summary>
    private void OnAskError(string errorCode)
    {
        AdinCube.NativeLog ("OnErrorAsk: " + errorCode);
        AdinCube.NativeToast ("OnErrorAsk: " + errorCode);
    }

    /// <summary>
    /// Handler for when my consent is edited.
    /// </summary>
    private void OnEditCompleted(UserConsent.Answer answer)
    {
        AdinCube.NativeLog ("OnCompleteEditEvent: " + answer.ToString ());
        AdinCube.NativeToast ("OnCompleteEditEvent: " + answer.ToString ());
    }

    /// <summary>
    /// Handler for when an error occurs while editing my consent.
    /// </summary>
    private void OnEditError(string errorCode)
    {
        AdinCube.NativeLog ("OnErrorEdit: " + errorCode);
        AdinCube.NativeToast ("OnErrorEdit: " + errorCode);
    }

    public void OnGUI()
    {
        CreateStyles ();

        // Layout is in pixels. The 120-high buttons sit at y 180, 340 and 500, leaving 40 px gaps.
        GUI.Label(new Rect(40, 40, Screen.width - 80, 80), "Select your ad type", labelStyle);
        if (GUI.Button(new Rect(40, 180, Screen.width - 80, 120), "Interstitial", buttonStyle))
        {
            SceneManager.LoadScene("InterstitialScene");
        }
        if (GUI.Button(new Rect(40, 340, Screen.width - 80, 120), "Banner", buttonStyle))
        {
            SceneManager.LoadScene("BannerScene");
        }
        if (GUI.Button(new Rect(40, 500, Screen.width - 80, 120), "Rewarded video", buttonStyle))
        {
            SceneManager.LoadScene("RewardedScene");
        }
        // The consent button sits 160 px above the bottom edge, so its lower edge is 40 px from
        // the screen bottom.
        if (GUI.Button(new Rect(40, Screen.height - 160, Screen.width - 80, 120), "Edit my consent", buttonStyle))
        {
            OnEditConsent();
        }
    }

    /// <summary>
    /// A font size of 50 keeps the text readable on high-resolution phone screens.
    /// </summary>
    public void CreateStyles()
    {
        buttonStyle = new GUIStyle(GUI.skin.button);
        buttonStyle.fontSize = 50;

        labelStyle = new GUIStyle(GUI.skin.label);
        labelStyle.fontSize = 50;
        labelStyle.normal.textColor = Color.black;
    }
}
