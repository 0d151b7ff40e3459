/*
 * Tracks whether a level is being played or finished. EventOnStartGame fires in Start. The
 * detector's completion switches to the menu state and fires EventOnLevelCompleted. A mouse click
 * more than levelCompletedDelay seconds later returns to play and fires EventOnStartGame again.
 */
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    [SerializeField]
    private float levelCompletedDelay = 1.5f;

    private float levelCompletedTime;

    public event System.Action EventOnStartGame, EventOnLevelCompleted;

    /// <summary>
    /// Defaults to GAME, the enum's first value.
    /// </summary>
    private State state;

    protected override void Awake()
    {
        base.Awake();
        ScreenCollisionDetector.Instance.EventOnCompleted += OnGameCompleted;
    }

    private void Start()
    {
        Application.targetFrameRate = 60;
        EventOnStartGame?.Invoke();
    }

    private void OnGameCompleted()
    {
        levelCompletedTime = Time.time;
        state = State.MENU;
        EventOnLevelCompleted?.Invoke();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && state == State.MENU && Time.time - levelCompletedTime > levelCompletedDelay)
        {
            state = State.GAME;
            EventOnStartGame?.Invoke();
        }
    }


    private enum State
    {
        GAME,
        MENU
    }
}
