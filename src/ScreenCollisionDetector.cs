/*
 * Places a chain of on-screen targets for each level and checks them every frame against the right
 * edges of the mesh's loops. Targets come from prepared per-level point lists or are generated
 * with level-scaled randomness. A target matches when some loop edge lies within collisionRange in
 * viewport space, and loops are searched in order, so each target must match the same loop as the
 * previous one or a later loop. When all active targets match, moving targets stop and each
 * target's completed animation plays in turn; then the object disables itself and raises
 * EventOnCompleted. The LevelDependent types turn a level number into a randomized setting.
 */
using System;
using UnityEngine;

public class ScreenCollisionDetector : Singleton<ScreenCollisionDetector> {
    [SerializeField, Header("Settings")]
    private float collisionRange = 0.1f;
    [Header("References")]
    [SerializeField]
    private ScreenTargetPool targetPool;
    [SerializeField]
    private MeshDeform mesh;
    [SerializeField]
    private Canvas canvas;
    [SerializeField, Header("On completed")]
    private float completeDelay = 0.25f;
    [SerializeField]
    private float finalDelay = 1f;
    [SerializeField, Header("Generation settings")]
    private Vector2 lb;
    [SerializeField]
    private Vector2 rt;
    [SerializeField]
    private Vector2 xRange;
    [Range(0, 1), SerializeField]
    private float minHeight = 0.5f;
    [SerializeField]
    private Vector2 pointMovDeltaMinMax = new Vector2(0.1f, 0.25f);
    [SerializeField]
    private Vector2 pointSpeedMinMax = new Vector2(0.1f, 0.5f);
    [SerializeField]
    private int maxMovable = 2;
    [SerializeField, Header("Randomization")]
    private LevelDependentInt pointsCount;
    [SerializeField]
    private LevelDependentFloat movablePoints;
    [SerializeField]
    private Vector3Array[] readyPoints;
    /// <summary>
    /// Number of targets currently matched; it is also the value passed to EventOnTargetMatch.
    /// </summary>
    private int matchTargets;
    /// <summary>
    /// Moving targets spawned so far, compared with maxMovable in SpawnTarget.
    /// </summary>
    private int movableCount;
    private float completeTime;
    private State state;
    private int nextCompletedTarget;
    private enum State {
        GAME,
        WAIT_COMPLETE,
    }
    public ScreenTargetPool TargetPool => targetPool;
    public bool IsCompleted => matchTargets == targetPool.ActiveCount;
    public event Action EventOnCompleted;
    /// <summary>
    /// Raised in the frame that all targets match, before the completion animations;
    /// EventOnCompleted follows after them.
    /// </summary>
    public event Action EventOnCompletedRaw;
    public event Action<int> EventOnTargetMatch;
    protected override void Awake() {
        base.Awake();
        Singleton<GameManager>.Instance.EventOnStartGame += OnStartGame;
        Singleton<SkipLevel>.Instance.EventOnAutoBuild += StopAllTargets;
        Singleton<Controll>.Instance.EventOnCantCompleteAutobuild += OnCantCompleteautobuild;
    }
    /// <summary>
    /// For each unmatched target, walks forward from the loop chosen for the previous target while
    /// the next loop's right edge is no farther away in viewport height. It then snaps the target
    /// onto that loop's edge. The loop index is never reset, so targets are assigned to loops in
    /// non-decreasing order.
    /// </summary>
    private void OnCantCompleteautobuild() {
        Camera cam = Camera.main;
        int loop = 0;
        var loops = mesh.Loops;
        for (int i = 0; i < targetPool.ActiveCount; i++) {
            var target = targetPool[i];
            if (!target.Match) {
                // Targets sit in screen coordinates and loop edges are world points, so both are
                // converted to viewport space; only their y values are compared.
                var screenPos = cam.ScreenToViewportPoint(target.transform.position);
                float lastDist = Mathf.Abs(cam.WorldToViewportPoint(loops[loop].RightEdge).y - screenPos.y);
                while (loop < mesh.Loops.Length - 1 && Mathf.Abs(cam.WorldToViewportPoint(loops[loop + 1].RightEdge).y - screenPos.y) <= lastDist) {
                    lastDist = Mathf.Abs(cam.WorldToViewportPoint(loops[loop + 1].RightEdge).y - screenPos.y);
                    loop++;
                    
                }
                target.transform.position = cam.WorldToScreenPoint(loops[loop].RightEdge);
            }
        }
    }
    private void StopAllTargets() {
        for (int i = 0; i < targetPool.ActiveCount; i++) {
            if (targetPool[i].IsMoving) {
                targetPool[i].IsMoving = false;
            }
        }
    }
    /// <summary>
    /// Spawning happens between the pool's StartBatch and EndBatch calls, and the counters are
    /// cleared afterward.
    /// </summary>
    private void OnStartGame() {
        state = State.GAME;
        gameObject.SetActive(true);
        targetPool.StartBatch();
        int level = Singleton<GameLevel>.Instance.Level;
        // Levels start at 1, so level N uses readyPoints[N - 1], and levels past the array are
        // generated.
        if (level <= readyPoints.Length) {
            SpawnPreparedTargets(readyPoints[level - 1]);
        } else {
            GenerateTargets();
        }
        targetPool.EndBatch();
        matchTargets = 0;
        movableCount = 0;
    }
    /// <summary>
    /// Picks a point count for the level, then spreads targets upward from a random start inside
    /// the box from lb to rt.
    /// </summary>
    private void GenerateTargets() {
        int count = pointsCount.GetValue(Singleton<GameLevel>.Instance.Level);
        float percent = pointsCount.GetPercent(count);
        float x = Mathf.Lerp(lb.x, rt.x, UnityEngine.Random.value);

        float height = rt.y - lb.y;
        // The blend weight works out to Random.value + (percent - Random.value) * percent, so a
        // count at pointsCount's max (percent 1) always uses the full height. Example: lb.y 0,
        // rt.y 10, minHeight 0.5 and percent 1 give targetHeight 10 and y 0.
        float targetHeight = Mathf.Lerp(height * minHeight, height, Mathf.Lerp(UnityEngine.Random.value, percent, percent));
        float y = (height - targetHeight) * UnityEngine.Random.value;
        // Consecutive targets are step apart vertically. For example, targetHeight 10 and count 5
        // give step 2.
        float step = targetHeight / count;

        Camera cam = Camera.main;
        ScreenTarget lastSpawned = null;
        while (count > 0) {
            lastSpawned = SpawnTarget(lastSpawned, new Vector3(x, lb.y + y), cam);
            var deltaX = xRange.RandomIn();
            // Keeps the next x within deltaX of the current x and inside lb.x to rt.x.
            x = UnityEngine.Random.Range(Mathf.Max(x - deltaX, lb.x), Mathf.Min(x + deltaX, rt.x));
            y += step;
            count--;
        }
    }
    /// <summary>
    /// Prepared points are world positions, spawned in array order, each linked to the one before
    /// it.
    /// </summary>
    private void SpawnPreparedTargets(Vector3Array targets) {
        Camera cam = Camera.main;
        ScreenTarget lastSpawned = null;
        for (int i = 0; i < targets.Length; i++) {
            lastSpawned = SpawnTarget(lastSpawned, targets[i], cam);
        }
    }
    /// <summary>
    /// Converts a world position to screen space and activates a pooled target there, linked to
    /// prev for its connector. The target moves only if three things hold: canSpawnMovable is set,
    /// a random roll falls under the level's movablePoints value, and movableCount is below
    /// maxMovable. Its sweep is a horizontal world offset converted into a screen-space delta.
    /// </summary>
    private ScreenTarget SpawnTarget(ScreenTarget prev, Vector3 pos, Camera cam, bool canSpawnMovable = true) {
        var target = targetPool.Get();
        target.transform.SetParent(transform, false);
        Vector3 screenPos = cam.WorldToScreenPoint(pos);
        if (canSpawnMovable && UnityEngine.Random.value < movablePoints.GetValue(Singleton<GameLevel>.Instance.Level) && movableCount < maxMovable) {
            target.Activate(screenPos, cam.WorldToScreenPoint(pos + new Vector3(pointMovDeltaMinMax.RandomIn() ,0)) - screenPos, pointSpeedMinMax.RandomIn(), prev);
            movableCount++;
        } else {
            target.Activate(screenPos, prev);
        }
        return target;
    }
    private void Update() {
        switch (state) {
            case State.GAME:
                Camera cam = Camera.main;
                // Counts down as targets match; 0 means every active target matched, which an
                // empty pool also gives.
                int unmatched = targetPool.ActiveCount;
                int currLoop = 0;
                for (int i = 0; i < targetPool.ActiveCount; i++) {
                    var target = targetPool[i];
                    Vector3 screenPos = cam.ScreenToViewportPoint(target.transform.position);
                    bool found = false;
                    // currLoop carries over from the last matched target, and break leaves it on
                    // that loop. The next target can therefore match the same loop or a later one,
                    // but never an earlier one.
                    for (; currLoop < mesh.Loops.Length; currLoop++) {
                        var loop = mesh.Loops[currLoop];
                        if (Vector2.Distance(cam.WorldToViewportPoint(loop.RightEdge), screenPos) <= collisionRange) {
                            if (!target.Match) {
                                // The event receives the count before this match, so the first
                                // match reports 0.
                                EventOnTargetMatch?.Invoke(matchTargets);
                                matchTargets++;
                            }
                            target.Match = true;
                            unmatched--;
                            found = true;
                            break;
                        }
                    }
                    if (found) {
                        continue;
                    }
                    // No loop was in range, so a previously matched target leaves the count, and
                    // the next target's search restarts at loop 0.
                    if (target.Match) {
                        matchTargets--;
                    }
                    currLoop = 0;
                    target.Match = false;
                }
                if (unmatched == 0) {
                    StopAllTargets();
                    completeTime = Time.time + completeDelay;
                    nextCompletedTarget = 0;
                    state = State.WAIT_COMPLETE;
                    EventOnCompletedRaw?.Invoke();
                }
                break;
            case State.WAIT_COMPLETE:
                WaitComplete();
                break;
        }
    }
    /// <summary>
    /// Plays one target's completed animation every completeDelay seconds, then waits finalDelay
    /// after the last before disabling this object and raising EventOnCompleted. Example with 3
    /// targets, completeDelay 0.25 and finalDelay 1: the animations start about 0.25, 0.5 and 0.75
    /// s after the full match, and the event follows at about 1.75 s.
    /// </summary>
    private void WaitComplete() {
        if (completeTime < Time.time) {
            if (nextCompletedTarget == targetPool.ActiveCount) {
                gameObject.SetActive(false);
                EventOnCompleted?.Invoke();
            } else {
                targetPool[nextCompletedTarget].PlayCompletedAnim();
                nextCompletedTarget++;
                completeTime = Time.time + (nextCompletedTarget == targetPool.ActiveCount ? finalDelay : completeDelay);
            }
        }
    }
}
/// <summary>
/// Maps a level to a value between min and max. Progress is level divided by maxLevel, clamped to
/// 0..1 and flipped when inveresed, then blended toward a random number by the random weight.
/// </summary>
[Serializable]
public abstract class LevelDependentValue<T> {
    [Range(0, 1), SerializeField]
    protected float random = 0.5f;
    [SerializeField]
    protected T min, max;
    [SerializeField]
    protected int maxLevel;
    [SerializeField]
    protected bool inveresed;
    public T GetValue(int level) {
        float percent = Mathf.Clamp01((float)level / maxLevel);
        if (inveresed) {
            percent = 1 - percent;
        }
        // Example: min 3, max 10, maxLevel 20, level 10, random 0.5 and Random.value 0.2 give
        // progress 0.5 and blend 0.35. That yields 3 + 7 * 0.35 = 5.45, which the int version
        // rounds to 5.
        return Lerp(min, max, Mathf.Lerp(percent, UnityEngine.Random.value, random));
    }
    /// <summary>
    /// Where a value sits relative to max, clamped to 0..1; GenerateTargets uses it for the point
    /// count.
    /// </summary>
    public abstract float GetPercent(T value);
    protected abstract T Lerp(T a, T b, float p);
}
[Serializable]
public class LevelDependentInt : LevelDependentValue<int> {
    public override float GetPercent(int value) => Mathf.Clamp01((float)value / max);
    protected override int Lerp(int a, int b, float p) => Mathf.RoundToInt(Mathf.Lerp(a, b, p));
}
[Serializable]
public class LevelDependentFloat : LevelDependentValue<float> {
    public override float GetPercent(float value) => Mathf.Clamp01(value / max);
    protected override float Lerp(float a, float b, float p) => Mathf.Lerp(a, b, p);
}
[Serializable]
public class ScreenTargetPool : BatchPoo<ScreenTarget> {

}
/// <summary>
/// Wraps a Vector3 array so readyPoints can hold one serialized point list per level.
/// </summary>
[Serializable]
public class Vector3Array {
    [SerializeField]
    private Vector3[] array;
    public int Length => array.Length;
    public Vector3 this[int i] => array[i];
}
