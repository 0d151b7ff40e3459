/*
 * Stretches and rotates a UI bar so it spans from its parent's origin to a given local point. It
 * also switches between enabled and disabled looks with named animation clips, recording the
 * current one in Active.
 */
using UnityEngine;

public class Connector : MonoBehaviour {
    [Header("Settings")]
    [SerializeField]private int padding = 125;
    [Header("References")]
    [SerializeField]
    private RectTransform transform;
    [SerializeField]
    private new Animation animation;
    [Header("Animations")]
    [SerializeField]
    private string animEnable = "connectorEnable";
    [SerializeField]
    private string animDisable = "connectorDisable";
    public bool Active { get; private set; }
    /// <summary>
    /// Example: toB (0, 300) with padding 125 gives height 175, position (0, 150) and angle 0. toB
    /// (100, 0) gives angle -90, which turns the bar's up axis toward +x.
    /// </summary>
    public void Connect(Vector2 toB) {
        Vector2 size = transform.sizeDelta;
        size.y = toB.magnitude - padding;
        transform.sizeDelta = size;
        transform.localPosition = toB * 0.5f;
        transform.localEulerAngles = new Vector3(0, 0, Vector2.Angle(Vector2.up, toB) * (toB.x < 0 ? 1 : -1));
    }

    internal void Activate() {
        Active = true;
        animation.Play(animEnable);
    }

    internal void Deactivate() {
        Active = false;
        animation.Play(animDisable);
    }
}
