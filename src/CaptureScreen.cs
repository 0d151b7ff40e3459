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
            // The name joins year, weekday, month, hour, second and millisecond, so shots taken at
            // different days or minutes can get the same name.
            ScreenCapture.CaptureScreenshot($"{filenamePrefix}{n.Year}_{n.DayOfWeek}_{n.Month}_{n.Hour}_{n.Second}_{n.Millisecond}.png");
        }
    }
}
