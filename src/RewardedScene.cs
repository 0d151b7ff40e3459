/*
 * Demo screen for rewarded videos: Fetch asks the SDK for an ad and Show plays it. Show can be
 * clicked only between a fetched event and the next shown event. Every rewarded event is logged
 * natively and shown as a toast, and handlers are attached in OnEnable and removed in OnDisable.
 * Escape returns to the AdinCubeExample scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RewardedScene : MonoBehaviour
{
    private GUIStyle buttonStyle;
    private GUIStyle labelStyle;
    /// <summary>
    /// Gate for the Show button, set by OnAdFetched and cleared by Start and OnAdShown.
    /// </summary>
    bool showEnabled;

    private void Start()
    {
        showEnabled = false;
    }

    public void OnGUI()
    {
        CreateStyles();

        GUI.Label(new Rect(40, 40, Screen.width - 80, 80), "Rewarded video", labelStyle);

        if (GUI.Button(new Rect(40, 180, Screen.width - 80, 120), "Fetch", buttonStyle))
        {
            AdinCube.Rewarded.Fetch();
        }

        // GUI.enabled greys out and blocks the Show button while no fetched ad is known, and it is
        // reset right after so later controls stay usable.
        GUI.enabled = showEnabled;
        if (GUI.Button(new Rect(40, 340, Screen.width - 80, 120), "Show", buttonStyle))
        {
            AdinCube.Rewarded.Show();
        }
        GUI.enabled = true;
    }

    void OnEnable()
    { 
        AdinCubeRewardedEventManager.OnAdCompleted += OnAdCompleted;
        AdinCubeRewardedEventManager.OnAdFetched += OnAdFetched;
        AdinCubeRewardedEventManager.OnFetchError += OnFetchError;
        AdinCubeRewardedEventManager.OnAdShown += OnAdShown;
        AdinCubeRewardedEventManager.OnError += OnError;
        AdinCubeRewardedEventManager.OnAdClicked += OnAdClicked;
        AdinCubeRewardedEventManager.OnAdHidden += OnAdHidden;
    }

    void OnDisable()
    {
        AdinCubeRewardedEventManager.OnAdCompleted -= OnAdCompleted;
        AdinCubeRewardedEventManager.OnAdFetched -= OnAdFetched;
        AdinCubeRewardedEventManager.OnFetchError -= OnFetchError;
        AdinCubeRewardedEventManager.OnAdShown -= OnAdShown;
        AdinCubeRewardedEventManager.OnError -= OnError;
        AdinCubeRewardedEventManager.OnAdClicked -= OnAdClicked;
        AdinCubeRewardedEventManager.OnAdHidden -= OnAdHidden;
    }

    /// <summary>
    /// Public, unlike the other handlers; it only logs and grants nothing in this scene.
    /// </summary>
    public void OnAdCompleted()
    {
        AdinCube.NativeLog("OnAdCompleted");
        AdinCube.NativeToast("OnAdCompleted");
    }
    private void OnAdFetched()
    {
        AdinCube.NativeLog("OnAdFetched");
        AdinCube.NativeToast("OnAdFetched");
        // A fetch error leaves this gate unchanged, so an earlier successful fetch still allows
        // Show.
        showEnabled = true;
    }
    private void OnFetchError(string errorCode)
    {
        AdinCube.NativeLog("OnFetchError: " + errorCode);
        AdinCube.NativeToast("OnFetchError: " + errorCode);
    }
    private void OnAdShown()
    {
        AdinCube.NativeLog("OnAdShown");
        AdinCube.NativeToast("OnAdShown");
        // After a show, the button stays disabled until the next OnAdFetched.
        showEnabled = false;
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
