using UnityEngine;

/// <summary>
/// Measures the frame rate over intervals: Update is called once per frame, and at the end of each
/// interval Fps takes the average of its frames and IsUpdated is true for that one frame.
/// </summary>
public class FPSTracker
{
    private readonly float mRefreshInterval;
    private float mElapsed;
    private int mFrames;

    public FPSTracker(int aTargetFps, float aRefreshInterval)
    {
        mRefreshInterval = aRefreshInterval;
        // Reads the target until the first interval is measured.
        Fps = aTargetFps;
    }

    public float Fps { get; private set; }

    public bool IsUpdated { get; private set; }

    public void Update()
    {
        mElapsed += Time.unscaledDeltaTime;
        mFrames++;
        IsUpdated = mElapsed >= mRefreshInterval;
        if (IsUpdated)
        {
            Fps = mFrames / mElapsed;
            mElapsed = 0f;
            mFrames = 0;
        }
    }
}
