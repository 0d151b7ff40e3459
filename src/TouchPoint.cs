/*
 * Fades a UI graphic relative to the alpha it had at Start and shows or hides its object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchPoint : MonoBehaviour {
    [SerializeField, Header("References")]
    private Graphic image;
    private float startAlpha;
    public float RelativeAlpha {
        set {
            var color = image.color;
            // Example: a start alpha of 0.8 and a value of 0.5 give 0.4.
            color.a = startAlpha * value;
            image.color = color;
        }
    }
    public bool Active {
        set => gameObject.SetActive(value);
    }
    private void Start() {
        startAlpha = image.color.a;
    }
}
