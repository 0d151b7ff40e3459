/*
 * A pooled UI marker that can sweep between two screen points and draws a connector back to the
 * target spawned before it. The collision checker writes Match every frame, and setting it plays
 * the match or mismatch clip and tints the image green or red. Update lights the connector only
 * while both this target and its predecessor are matched.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenTarget : MonoBehaviour {
    [SerializeField, Header("References")]
    private Image image;
    [SerializeField]
    private new Animation animation;
    [SerializeField]
    private Connector prevConnector;
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField, Header("Animations")]
    private string animMatch = "targetMatch";
    [SerializeField]
    private string animNotMatch = "targetNotMatch";
    [SerializeField]
    private string animCompleted = "targetCompleted";
    private bool match;
    private Vector3 a;
    private Vector3 b;
    private float p;
    private float speed;
    private ScreenTarget prevTarget;
    public bool Match {
        get => match;
        set {
            animation.Play(value ? animMatch : animNotMatch);
            match = value;
            image.color = match ? Color.green : Color.red;
        }
    }
    public bool IsMoving { get; set; }
    public void Activate(Vector3 pos, ScreenTarget prev, bool isMoving = false) {
        if (prevConnector.Active) {
            prevConnector.Deactivate();
        }
        transform.position = pos;
        // Writes the field rather than Match, so a reused target starts unmatched without playing
        // an animation or changing color.
        match = false;
        prevTarget = prev;
        IsMoving = isMoving;
        enabled = true;
    }
    public void Activate(Vector3 pos, Vector3 delta, float speed, ScreenTarget prevTarget) {
        Activate(pos, prevTarget, true);
        this.speed = speed;
        a = pos - delta;
        b = pos + delta;
        // p starts at 0.5, where PingPong and SmoothStep also give 0.5, so motion begins at pos,
        // halfway between a and b. One sweep from a to b takes 1 / speed seconds.
        this.p = 0.5f;
    }
    public void PlayCompletedAnim() {
        animation.Play(animCompleted);
    }
    private void Update() {
        if (IsMoving) {
            p += Time.deltaTime * speed;
            transform.position = Vector3.Lerp(a, b, Mathf.SmoothStep(0, 1, Mathf.PingPong(p, 1)));
        }
        if (prevTarget) {
            Vector2 toLocal;
            // The null camera fits a screen-space overlay canvas; the result is the previous
            // target's position in this target's local space, which Connect spans to.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, prevTarget.transform.position, null, out toLocal);
            prevConnector.Connect(toLocal);
            if (prevTarget.Match && Match) {
                if (!prevConnector.Active) {
                    prevConnector.Activate();
                }
            } else {
                if (prevConnector.Active) {
                    prevConnector.Deactivate();
                }
            }
        }
    }
}
