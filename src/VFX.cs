/*
 * Plays the confetti particle system each time GameManager reports a completed level.
 */
using UnityEngine;

public class VFX : MonoBehaviour {
    [SerializeField, Header("References")]
    private ParticleSystem confetti;

    private void Awake() {
        Singleton<GameManager>.Instance.EventOnLevelCompleted += OnGameCompleted;
    }

    private void OnGameCompleted() {
        confetti.Play();
    }

}
