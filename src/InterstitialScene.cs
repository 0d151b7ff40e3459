/*
 * Demo screen for interstitial ads. A Show button calls the SDK directly, and each interstitial
 * event handler writes the event name to the native log and a toast. Handlers are attached in
 * OnEnable and detached in OnDisable, so the static SDK events stop calling this object once it is
 * disabled. Escape returns to the AdinCubeExample scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InterstitialScene : MonoBehaviour
{
    private GUIStyle buttonStyle;
    private GUIStyle labelStyle;

    void Start()
    {
    }

    public void OnGUI()
    {
        // Styles are rebuilt on every OnGUI call, and Unity may make several such calls per frame.
        CreateStyles();

        GUI.Label(new Rect(40, 40, Screen.width - 80, 80), "Interstitial", labelStyle);

        if (GUI.Button(new Rect(40, 180, Screen.width - 80, 120), "Show", buttonStyle))
        {
            // The result of the call comes back only through the event handlers below, such as
            // OnAdShown or OnError.
            AdinCube.Interstitial.Show();
        }
    }

    void OnEnable()
    { 
        AdinCubeInterstitialEventManager.OnAdCached += OnAdCached;
        AdinCubeInterstitialEventManager.OnAdShown += OnAdShown;
        AdinCubeInterstitialEventManager.OnError += OnError;
        AdinCubeInterstitialEventManager.OnAdClicked += OnAdClicked;
        AdinCubeInterstitialEventManager.OnAdHidden += OnAdHidden;
    }

    void OnDisable()
    {
        AdinCubeInterstitialEventManager.OnAdCached -= OnAdCached;
        AdinCubeInterstitialEventManager.OnAdShown -= OnAdShown;
        AdinCubeInterstitialEventManager.OnError -= OnError;
        AdinCubeInterstitialEventManager.OnAdClicked -= OnAdClicked;
        AdinCubeInterstitialEventManager.OnAdHidden -= OnAdHidden;
    }

    private void OnAdCached()
    {
        AdinCube.NativeLog("OnAdCached");
        AdinCube.NativeToast("OnAdCached");
    }

    private void OnAdShown()
    {
        AdinCube.NativeLog("OnAdShown");
        AdinCube.NativeToast("OnAdShown");
    }

    private void OnError(string errorCode)
    {
        AdinCube.NativeLog("OnError: " + errorCode);
        AdinCube.NativeToast("OnError: " + errorCode);
    }

    private void OnAdClicked()
    {
        AdinCube.NativeLog("OnAdClicked");
        AdinCube.NativeToast("OnAdClicked");
    }

    private void OnAdHidden()
    {
        AdinCube.NativeLog("OnAdHidden");
        AdinCube.NativeToast("OnAdHidden");
    }

    void Update()
    {
        // On Android, Unity reports the system back key as KeyCode.Escape, so the back key also
        // leaves this screen.
        if (Input.GetKeyDown (KeyCode.Escape)) 
        {
            SceneManager.LoadScene ("AdinCubeExample");
        }
    }

    public void CreateStyles()
    {
        buttonStyle = new GUIStyle(GUI.skin.button);
        buttonStyle.fontSize = 50;

        labelStyle = new GUIStyle(GUI.skin.label);
        labelStyle.fontSize = 50;
        labelStyle.normal.textColor = Color.black;
    }
}
