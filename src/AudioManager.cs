/*
 * Plays background music and sound effects. When sound is on, Start picks a random track, and
 * Update moves to the next one when a track ends. The sound settings toggle source.enabled, and
 * AdManager events pause and resume music around rewarded videos. isPausedByRewarded keeps Update
 * from treating that pause as a finished track. Target matches play an inRow clip chosen by the
 * match index and may vibrate.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private AudioSource source;

    [Header("Audio")]
    [SerializeField] private AudioClip[] inRow;
    [SerializeField] private AudioClip onLevelCompeted;

    [Header("Music")]
    [SerializeField] private AudioClip[] music;

    private int musicNum;

    private bool isPausedByRewarded;

    /// <summary>
    /// Setting the index switches source.clip to that music entry and restarts playback; reading it
    /// leaves the source alone.
    /// </summary>
    private int MusicNum 
    {
        get => musicNum;
        set 
        {
            musicNum = value;
            source.clip = music[musicNum];
            source.Play();
        }
    }

    private void Awake()
    {
        Singleton<ScreenCollisionDetector>.Instance.EventOnTargetMatch += OnTargetMatch;
        Singleton<GameManager>.Instance.EventOnLevelCompleted += OnLevelCompleted;

        Singleton<SettingsPane>.Instance.EventOnSoundOn += () => 
        {
            source.enabled = true;
        };
        Singleton<SettingsPane>.Instance.EventOnSoundOff += () =>
        {
            source.enabled = false;
        };

        // Only an enabled source is paused and flagged, so the flag never blocks rotation for a
        // source that was already off.
        Singleton<AdManager>.Instance.EventOnStartRewarded += () =>
        {
            if (source.enabled) 
            {
                source.Pause();
                isPausedByRewarded = true;
            }
        };

        Singleton<AdManager>.Instance.EventOnRewardedClosed += OnEndRewarded;
        Singleton<AdManager>.Instance.EventOnRewardedWatched += OnEndRewarded;
    }

    void OnEndRewarded()
    {
        // The flag clears unconditionally; only an enabled source is unpaused.
        isPausedByRewarded = false;
        if (source.enabled)
        {
            source.UnPause();
        }
    }

    private void Start()
    {
        if (Singleton<SettingsPane>.Instance.IsSound)
        {
            MusicNum = Random.Range(0, music.Length);
            source.enabled = true;
        }
        else
        {
            source.enabled = false;
        }
    }

    private void OnLevelCompleted()
    {
        source.PlayOneShot(onLevelCompeted);
    }

    private void OnTargetMatch(int i)
    {
        // The index is clamped into inRow: with 3 clips, i = 5 plays inRow[2] and i = -1 plays
        // inRow[0].
        source.PlayOneShot(inRow[Mathf.Clamp(i, 0, inRow.Length - 1)]); 

        if (Singleton<SettingsPane>.Instance.IsVibration)
        {
            Handheld.Vibrate();
        }
    }

    private void Update()
    {
        if (source.enabled && !source.isPlaying && !isPausedByRewarded)
        {
            // When the enabled source is neither playing nor paused for a rewarded video, the next
            // track starts, wrapping around; with 4 tracks, index 3 goes to 0.
            MusicNum = (MusicNum + 1) % music.Length;
        }
    }
}
