using UnityEngine;

public class CaptureScreen : MonoBehaviour
{
    [SerializeField]
    private string filenamePrefix = "";

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            System.DateTime n = System.DateTime.Now;
            // The name joins year, month, day, hour, minute, second and millisecond.
            ScreenCapture.CaptureScreenshot($"{filenamePrefix}{n.Year}_{n.Month}_{n.Day}_{n.Hour}_{n.Minute}_{n.Second}_{n.Millisecond}.png");
        }
    }
}
