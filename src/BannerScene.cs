/*
 * Demo screen for banner ads. Start asks the SDK to show a bottom banner. Each banner event is
 * reported through the native log, a toast and, for load and show, the on-screen status line.
 * OnGUI rebuilds its styles on every call. The Back button sits above the banner height recorded
 * when the banner is shown, and both Back and Escape return to the AdinCubeExample scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using static AdinCube;

public class BannerScene : MonoBehaviour
{
    private string text = "Currently loading banner...";
    private GUIStyle labelStyle;
    private GUIStyle smallLabelStyle;
    /// <summary>
    /// Stays 0 until OnAdShown stores Banner.GetHeight(), so Back is placed without a banner offset
    /// until then.
    /// </summary>
    private int bannerHeight;

    void Start()
    {
        Banner.Show(AdinCube.Banner.Size.AUTO, AdinCube.Banner.Position.BOTTOM);
    }

    public void OnGUI()
    {
        CreateStyles();

        GUI.Label(new Rect(40, 40, Screen.width - 80, 80), "Banner", labelStyle);
        GUI.Label(new Rect(40, 180, Screen.width - 80, 80), text, smallLabelStyle);

        // Top edge is Screen.height - 80 - bannerHeight; on a 1920-high screen with a 150 banner
        // it is 1690, and the 120-high button ends at 1810.
        if (GUI.Button(new Rect(40, Screen.height - 80 - bannerHeight, Screen.width - 80, 120), "Back", labelStyle))
        {
            SceneManager.LoadScene("AdinCubeExample");
        }
    }

    void Update()
    {
        if (Input.GetKeyDown (KeyCode.Escape)) 
        {
            SceneManager.LoadScene ("AdinCubeExample");
        }
    }

    void OnEnable()
    { 
        AdinCubeBannerEventManager.OnAdLoaded += OnAdLoaded;
        AdinCubeBannerEventManager.OnAdShown += OnAdShown;
        AdinCubeBannerEventManager.OnError += OnError;
        AdinCubeBannerEventManager.OnAdClicked += OnAdClicked;
    }

    void OnDisable()
    {
        // The banner is hidden whenever this object is disabled, such as on leaving the scene,
        // before the handlers are detached.
        Banner.Hide();
        AdinCubeBannerEventManager.OnAdLoaded -= OnAdLoaded;
        AdinCubeBannerEventManager.OnAdShown -= OnAdShown;
        AdinCubeBannerEventManager.OnError -= OnError;
        AdinCubeBannerEventManager.OnAdClicked -= OnAdClicked;
    }

    private void OnAdLoaded()
    {
        text = "Banner Loaded.";
        AdinCube.NativeLog("OnAdLoaded");
        AdinCube.NativeToast("OnAdLoaded");
    }
    private void OnAdShown()
    {
        text = "Banner displayed.";
        AdinCube.NativeLog("OnAdShown");
        AdinCube.NativeToast("OnAdShown");
        bannerHeight = Banner.GetHeight();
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

    public void CreateStyles()
    {
        labelStyle = new GUIStyle(GUI.skin.label);
        labelStyle.fontSize = 50;
        labelStyle.normal.textColor = Color.black;

        smallLabelStyle = new GUIStyle(GUI.skin.label);
        smallLabelStyle.fontSize = 40;
        smallLabelStyle.normal.textColor = Color.black;
    }
}
