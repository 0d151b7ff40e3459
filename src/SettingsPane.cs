/*
 * Opens a settings pane from a gear button and stores sound and vibration flags in PlayerPrefs,
 * with serialized defaults. Mouse presses while the pane is open raise unhandledClicks and each
 * toggle handler lowers it. Update uses this count to close the pane only after a press that no
 * toggle handled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPane : Singleton<SettingsPane> {
    [SerializeField, Header("References")]
    private RectTransform pane;
    [SerializeField]
    private GameObject gearButton;
    [SerializeField]
    private Toggle soundToggle;
    [SerializeField]
    private Toggle vibrationToggle;
    [SerializeField, Header("Main")]
    private int handleClickFrames = 1;
    [SerializeField, Header("Default")]
    private bool defaultSound = true;
    [SerializeField]
    private bool defaultVibration;
    private int clickFrame;
    private int unhandledClicks;
    private const string SoundStr = "Sound";
    private const string VibrationStr = "Vibration";
    public bool IsSound {
        // Stored as 1 for on and 0 for off; the setter also raises EventOnSoundOn or
        // EventOnSoundOff.
        get => PlayerPrefs.GetInt(SoundStr, defaultSound ? 1 : 0) == 1;
        set {
            PlayerPrefs.SetInt(SoundStr, value ? 1 : 0);
            if (value) EventOnSoundOn?.Invoke(); else EventOnSoundOff?.Invoke();
        }
    }
    public bool IsVibration {
        get => PlayerPrefs.GetInt(VibrationStr, defaultVibration ? 1 : 0) == 1;
        set => PlayerPrefs.SetInt(VibrationStr, value ? 1 : 0);
    }
    public event Action EventOnSoundOn;
    public event Action EventOnSoundOff;
    private void Start() {
        // The sound toggle is inverted, so on means sound off, matching SoundToggleHandler.
        soundToggle.isOn = !IsSound;
        vibrationToggle.isOn = IsVibration;
    }
    public void GearButtonHandler() {
        pane.gameObject.SetActive(true);
        gearButton.SetActive(false);
        // The press that opened the pane happened while the pane was hidden, so it was never
        // counted.
        unhandledClicks = 0;
    }
    public void SoundToggleHandler(bool isOn) {
        IsSound = !isOn;
        unhandledClicks--;
    }
    public void VibrationToggleHandler(bool isOn) {
        IsVibration = isOn;
        unhandledClicks--;
    }
    private void Update() {
        // Waits handleClickFrames after a click, and until its release, so the toggle handlers can
        // run first, then closes on any click that landed outside a toggle.
        if (unhandledClicks > 0 && Time.frameCount - clickFrame >= handleClickFrames && !Input.GetMouseButton(0)) {
            pane.gameObject.SetActive(false);
            gearButton.SetActive(true);
        }
        // Counted after the close check, so a new press cannot close the pane in the same frame.
        if (pane.gameObject.activeSelf && Input.GetMouseButtonDown(0)) {
            unhandledClicks++;
            clickFrame = Time.frameCount;
        }
    }
}
