/*
 * Spins its object about the Y axis at speed degrees per second; 360 gives one turn a second.
 */
using UnityEngine;

public class Table : MonoBehaviour {
    [SerializeField, Header("Settings")]
    private float speed = 360;
    private void Update() {
        transform.eulerAngles += new Vector3(0, speed * Time.deltaTime);
    }
}
