/*
 * Turns drags on a UI input area into mesh deformations. Steep drags change the mesh height, and
 * flatter ones widen or narrow the rings around the height where the drag began, while a touch
 * marker follows the motion. Each drag step goes to one of two Scaler objects, which spread the
 * requested change over time along a speed curve and apply it every Update. An auto-build mode,
 * started by the SkipLevel event, drives the same scalers toward the active screen targets one at
 * a time, chaining each move off the scalers' completion event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Controll : Singleton<Controll>, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    #region Fileds&Props
    [Header("References")]
    [SerializeField]
    private Image inputArea;
    [SerializeField]
    private MeshDeform mesh;
    [SerializeField]
    private TouchPoint touch;
    [SerializeField]
    private AnimationCurve speedCurve;
    [SerializeField]
    private bool controlDeformRange;

    [Header("Main")]
    [SerializeField]
    private float sensivity = 0.3f;

    [Header("Lerp")]
    [SerializeField]
    private float deformSpeed = 0.25f;
    [Range(0, 1)]
    [SerializeField]
    private float touchLifetime = 0.7f;

    [Header("Autobuild")]
    [SerializeField]
    private Vector2 additionalY = new Vector2(0.1f, 0.3f);
    [SerializeField]
    private int maxAubuildLoops = 3;
    [SerializeField]
    private float speedMul = 5;

    private float touchY;
    private Vector3 lastPos;
    private Vector3 touchDir; 

    private bool isTouched;

    private Scaler xScaler;
    private Scaler yScaler;
    private Scaler activeScaler;


    //Autobuild
    private int targetIndex;
    private int loopIndex;
    private int autobuildLoops;

    #endregion

    protected override void Awake()
    {
        base.Awake();
        SkipLevel.Instance.EventOnAutoBuild += AutoBuild;

        GameManager.Instance.EventOnStartGame += () => inputArea.enabled = true;
        ScreenCollisionDetector.Instance.EventOnCompletedRaw += () => inputArea.enabled = false;
    }

    private void Start()
    {
        // r == 0 means no range was given, so the two-argument overload uses the mesh's own deform
        // range; the height scaler below ignores y and r.
        xScaler = new Scaler((d, y, r) =>
        {
            if (r == 0)
            {
                mesh.ScaleWidth(d, y);
            } else
            {
                mesh.ScaleWidth(d, y, r);
            }
        }, deformSpeed, speedCurve);

        yScaler = new Scaler((d, y, r) =>
        {
            mesh.ChangeHeight(d);
        }, deformSpeed, speedCurve);
    }

    #region TouchMove
    /// <summary>
    /// Runs while the active scaler is animating: it moves the marker by the step divided back by
    /// sensivity, along -touchDir, which is the drag direction. Once p reaches 1 it hides the
    /// marker only if no finger is down.
    /// </summary>
    private void MoveTouchPos(float delta, float p)
    {
        if (p < 1)
        {
            Camera camera = Camera.main;
            delta /= sensivity;
            touch.transform.position += camera.ViewportToScreenPoint(touchDir * delta) * -Mathf.Sign(delta);

            touch.Active = true;
            // With touchLifetime 0.7 the alpha stays 1 until p is 0.7, then falls linearly: 0.5 at
            // p = 0.85 and 0 at p = 1.
            touch.RelativeAlpha = (isTouched) ? 1 : Helper.LerpAs01(touchLifetime, p);
        }
        else
        {
            if (!isTouched)
            {
                touch.Active = false;
            }
        }
    }
    #endregion

    #region Scalers
    private void Update()
    {
        xScaler.Upd();
        yScaler.Upd();

        if (activeScaler != null)
        {
            // Only the scaler chosen by the latest drag or auto-build step drives the marker.
            MoveTouchPos(activeScaler.LastDelta, activeScaler.P);
        }
    }

    /// <summary>
    /// Accumulates requested deltas and plays them out over time. Scale sets a new total and
    /// restarts progress P at 0. Each Upd advances P by deltaTime / time, maps P through the curve
    /// and passes the increment since the previous frame to DoScale.
    /// </summary>
    private class Scaler
    {
        private System.Action<float, float, float> DoScale;

        public float SpeedMul { get; set; } = 1;

        private float delta;
        private float last;
        private float speed;
        private float y;
        private float range;

        private float time;
        private AnimationCurve curve;
        public float LastDelta { get; private set; }

        /// <summary>
        /// Starts above 1 so Upd does nothing until the first Scale call.
        /// </summary>
        public float P { get; private set; } = 2;

        public event System.Action EventOnScaled;

        public Scaler(System.Action<float, float, float> DoScale, float speed, AnimationCurve curve) 
        {
            this.DoScale = DoScale;
            this.speed = speed;
            this.curve = curve;
        }

        public void Scale(float delta, float y = 0, float range = 0)
        {
            if (delta == 0)
            {
                return;
            }
            // The part of the old total already applied (last) is dropped and the new delta added.
            // For example, a total of 1.0 with 0.4 applied plus a new 0.3 leaves 0.9 to play out
            // from the current shape.
            this.delta = this.delta - last + delta;
            this.y = y;
            this.range = range;
            // Duration grows with the amount: 0.5 at speed 0.25 and SpeedMul 1 takes 2 seconds; a
            // SpeedMul of 5 cuts that to 0.4.
            time = Mathf.Abs(this.delta / (speed * SpeedMul));
            last = 0;
            P = 0;
        }

        public void Upd()
        {
            if (P < 1)
            {
                float l = last;
                P += Time.deltaTime / time;
                last = Mathf.Lerp(0, delta, curve.Evaluate(P));
                // Only the increment since the previous frame is applied, so the frames together
                // add up to delta times the curve value at P.
                LastDelta = last - l;
                DoScale(LastDelta, y, range);

                // Fires on the frame P first reaches 1, so a Scale call that restarts P beforehand
                // postpones it.
                if (P >= 1)
                {
                    EventOnScaled?.Invoke();
                }
            }
        }
    }
    #endregion

    #region IDrag
    public void OnDrag(PointerEventData eventData)
    {
        Camera camera = Camera.main;

        Vector3 a = camera.ScreenToViewportPoint(lastPos);
        Vector3 b = camera.ScreenToViewportPoint(eventData.position);
        // Viewport coordinates run 0 to 1, so the step does not depend on screen resolution; delta
        // points from the new position back to the previous one.
        Vector3 delta = (a - b) * sensivity;
        
        touchDir = delta.normalized;
        // A unit vector with |y| above 0.5 is more than 30 degrees off horizontal. Dragging up
        // makes -delta.y positive and raises the height.
        if (Mathf.Abs(touchDir.y) > 0.5f)
        {
            activeScaler = yScaler;
            yScaler.Scale(-delta.y);
        }
        else
        {
            float d = -delta.x;
            // Flipping the sign on the left half makes dragging away from the screen centre widen
            // on either side. On the right half, moving right gives positive d; on the left,
            // moving left gives negative d, flipped to positive.
            if (a.x < 0.5f)
            {
                d = -d;
            }
            activeScaler = xScaler;
            // touchY is fixed at drag start, so the whole drag deforms around the height where it
            // began.
            xScaler.Scale(d, touchY);
        }

        lastPos = eventData.position;
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        isTouched = true;
        lastPos = eventData.position;
        touchY = CalculaterTouchWorldPos(lastPos).y;
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        isTouched = false;
    }
    #endregion

    #region Raycast
    /// <summary>
    /// Shows the marker at screenPos and returns where the camera ray through that point meets the
    /// plane of constant z through the mesh's origin.
    /// </summary>
    private Vector3 CalculaterTouchWorldPos(Vector3 screenPos)
    {
        // The touch marker is moved to the touched screen position.
        touch.transform.position = screenPos;
        touch.Active = true;

        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        Vector3 dir = Vector3.back;

        return Helper.RayPlaneIntersection(ray, mesh.transform.position, dir);
    }
    #endregion

    #region Autobuild
    public event System.Action EventOnCantCompleteAutobuild;
    /// <summary>
    /// Disables player input, rewinds the target cursors, speeds up both scalers and subscribes the
    /// chaining handler. It then starts with a height move that brings the top of the mesh up to
    /// the last active target plus a random extra from additionalY.
    /// </summary>
    private void AutoBuild()
    {
        inputArea.enabled = false;
        targetIndex = 0;
        loopIndex = 0;
        autobuildLoops = 0;
        // Makes the marker move vertically during the first height move.
        touchDir = Vector2.up;
        yScaler.SpeedMul = xScaler.SpeedMul = speedMul;

        activeScaler = yScaler;
        // Every finished height or width move now calls OnScalerScaled, which starts the next
        // width move.
        yScaler.EventOnScaled += OnScalerScaled;
        xScaler.EventOnScaled += OnScalerScaled;

        ScreenTargetPool pool = ScreenCollisionDetector.Instance.TargetPool;
        ScreenTarget highestScreenTarget = pool[pool.ActiveCount - 1];
        yScaler.Scale(CalculaterTouchWorldPos(highestScreenTarget.transform.position).y - mesh.transform.TransformPoint(Vector3.up).y + additionalY.RandomIn());
    }

    /// <summary>
    /// Runs after each finished scale; it starts at most one width move per call and resumes from
    /// indices targetIndex and loopIndex.
    /// </summary>
    private void OnScalerScaled()
    {
        activeScaler = xScaler;
        ScreenTargetPool pool = ScreenCollisionDetector.Instance.TargetPool;
        // Each pass over all targets that ends without a pending move counts as one loop. After
        // maxAubuildLoops such passes without completion, the failure event fires and the chain
        // stops.
        while (!ScreenCollisionDetector.Instance.IsCompleted)
        {
            for (; targetIndex < pool.ActiveCount; targetIndex++)
            {
                ScreenTarget screenTarget = pool[targetIndex];

                if (!screenTarget.Match)
                {
                    Vector3 v = CalculaterTouchWorldPos(screenTarget.transform.position);
                    // Vertical distance from the target to the current ring, used to find the
                    // nearest ring.
                    float delta = Mathf.Abs(v.y - mesh.Loops[loopIndex].RightEdge.y);
                    // loopIndex only moves upward to the ring nearest in height, so targets are
                    // expected in ascending order.
                    while (loopIndex < mesh.Loops.Length - 1 && Mathf.Abs(v.y - mesh.Loops[loopIndex + 1].RightEdge.y) < delta)
                    {
                        delta = Mathf.Abs(v.y - mesh.Loops[loopIndex + 1].RightEdge.y);
                        loopIndex++;
                    }
                    // Offset from the ring's right edge to the target; its x is the width change
                    // requested.
                    Vector3 d = v - mesh.Loops[loopIndex].RightEdge;
                    touchDir = -d.normalized;
                    // With controlDeformRange set, the range is the smaller gap to the previous
                    // and next targets' heights, and mesh.DeformRange at the ends. For example,
                    // neighbours 0.2 below and 0.5 above give 0.2.
                    xScaler.Scale(d.x, v.y, Mathf.Min(targetIndex > 0 && controlDeformRange ? v.y - CalculaterTouchWorldPos(pool[targetIndex - 1].transform.position).y : mesh.DeformRange, targetIndex < pool.ActiveCount - 1 && controlDeformRange ? CalculaterTouchWorldPos(pool[targetIndex + 1].transform.position).y - v.y : mesh.DeformRange));
                    targetIndex++;
                    // Leaves until this width move finishes; its completion event calls back in at
                    // the next target.
                    return;
                }
            }
            targetIndex = 0;
            loopIndex = 0;
            autobuildLoops++;
            if (autobuildLoops >= maxAubuildLoops)
            {
                EventOnCantCompleteAutobuild?.Invoke();
                break;
            }
        }
        
        // Reached on completion or after giving up, so the chain is unhooked and both scalers
        // return to normal speed.
        yScaler.EventOnScaled -= OnScalerScaled;
        xScaler.EventOnScaled -= OnScalerScaled;
        yScaler.SpeedMul = xScaler.SpeedMul = 1;
    }
    #endregion
}
