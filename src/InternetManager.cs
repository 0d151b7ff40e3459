/*
 * Reports network reachability and raises EventOnInternetAvaliable on the frame it returns after
 * having been unreachable.
 */
using UnityEngine;

public class InternetManager : Singleton<InternetManager>
{
    /// <summary>
    /// Starts true, so being reachable on the first frame raises no event.
    /// </summary>
    private bool wasInternetAvaliable = true;

    private bool isInternetAvaliable;

    /// <summary>
    /// -1 never equals a frame count, so the first access always reads reachability.
    /// </summary>
    private int updateFrame = -1;

    public bool IsInternetAvaliable
    {
        get
        {
            if (updateFrame != Time.frameCount)//Optimisation
            {
                isInternetAvaliable = Application.internetReachability != NetworkReachability.NotReachable;
                updateFrame = Time.frameCount;
            }
            return isInternetAvaliable;
        }
    }

    private void Update()
    {
        if (!wasInternetAvaliable && IsInternetAvaliable)
        {
            EventOnInternetAvaliable?.Invoke();
        }

        wasInternetAvaliable = IsInternetAvaliable;
    }

    public event System.Action EventOnInternetAvaliable;
}
