/*
 * Shows the app version and a frames-per-second reading colored by rate. Start builds an
 * FPSTracker from the app's target rate and FpsRefreshInterval, fills both labels with their first
 * values and registers with UpdateManager. OnUpdate then rewrites the FPS label only when the
 * tracker reports a new value, and OnDestroy unregisters only if the manager is still
 * instantiated.
 */
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : UnityBehaviour, IUpdatable
{
    private const string VersionStringFormat = "v{0}";
    private const string FpsStringFormat = "{0:0.0} FPS";
    private const float FpsRefreshInterval = 0.5f;

    public Text VersionLabel;
    public Text FpsLabel;

    private FPSTracker mFpsTracker;

    protected void OnDestroy()
    {
        if (MonoSingleton<UpdateManager>.IsInstantiated)
        {
            MonoSingleton<UpdateManager>.Instance.Unregister(this);		
        }

        base.OnDestroy();
    }

    private void Start()
    {
        mFpsTracker = new FPSTracker(MonoSingleton<ApplicationManager>.Instance.TargetFps, FpsRefreshInterval);
        VersionLabel.text = string.Format(VersionStringFormat, MonoSingleton<ApplicationManager>.Instance.AppVersion);
        FpsLabel.text = string.Format(FpsStringFormat, 0f);
        MonoSingleton<UpdateManager>.Instance.Register(this);
    }

    public void OnUpdate()
    {
        mFpsTracker.Update();
        if (mFpsTracker.IsUpdated == false)
        {
            return;
        }

        FpsLabel.text = string.Format(FpsStringFormat, mFpsTracker.Fps);

        // 20 or more shows green, 10 up to 20 yellow, below 10 red; for example, 15.3 shows
        // yellow.
        if (mFpsTracker.Fps >= 20)
        {
            FpsLabel.color = Color.green;
        }
        else if (mFpsTracker.Fps >= 10)
        {
            FpsLabel.color = Color.yellow;
        }
        else
        {
            FpsLabel.color = Color.red;
        }
    }
}
