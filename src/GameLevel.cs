/*
 * Keeps the current level number in PlayerPrefs, or in debugLevel when that field is not -1. It
 * shows the level on a label when a game starts and advances it when a level is completed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameLevel : Singleton<GameLevel> {
    [SerializeField]
    private int debugLevel = -1;
    [SerializeField]
    private Text level;
    private const string LevelStr = "Level";
    public int Level {
        get {
            // An unset key reads as level 1.
            return debugLevel == -1 ? PlayerPrefs.GetInt(LevelStr, 1) : debugLevel;
        }
        private set {
            if (debugLevel == -1) {
                PlayerPrefs.SetInt(LevelStr, value);
            } else {
                debugLevel = value;
            }
        }
    }
    protected override void Awake() {
        base.Awake();
        Singleton<GameManager>.Instance.EventOnStartGame += OnStartGame;
        Singleton<GameManager>.Instance.EventOnLevelCompleted += OnLevelCompleted;
    }
    private void OnStartGame() {
        level.text = $"LEVEL {Level}";
    }
    private void OnLevelCompleted() {
        // Appends to the text set at start and then increments, so the label shows the finished
        // level while Level already names the next one.
        level.text += " COMPLETED!";
        Level++;
    }

}
