/*
 * Hides the HUD content when a game starts and shows it again when the level is completed.
 */
using UnityEngine;

public class HUDController : MonoBehaviour {
    [SerializeField]
    private GameObject content;
    private void Start() {
        Singleton<GameManager>.Instance.EventOnStartGame += () => content.SetActive(false);
        Singleton<GameManager>.Instance.EventOnLevelCompleted += () => content.SetActive(true);
    }
}
