using System.Collections.Generic;
using BelmeZa;

/// <summary>
/// Calls OnUpdate on every registered object once per frame, in registration order, so objects
/// that are not behaviours (or that pause their own Update) can tick.
/// </summary>
public class UpdateManager : MonoSingleton<UpdateManager>
{
    private readonly List<IUpdatable> mUpdatables = new List<IUpdatable>();
    private readonly List<IUpdatable> mFrameUpdatables = new List<IUpdatable>();

    /// <summary>
    /// Registering twice keeps one entry. An object registered during an update ticks from the
    /// next frame on.
    /// </summary>
    public void Register(IUpdatable aUpdatable)
    {
        if (aUpdatable != null && !mUpdatables.Contains(aUpdatable))
        {
            mUpdatables.Add(aUpdatable);
        }
    }

    /// <summary>
    /// An object unregistered during an update is not called again, not even later in that frame.
    /// </summary>
    public void Unregister(IUpdatable aUpdatable)
    {
        mUpdatables.Remove(aUpdatable);
    }

    protected void Update()
    {
        mFrameUpdatables.Clear();
        mFrameUpdatables.AddRange(mUpdatables);
        for (int i = 0; i < mFrameUpdatables.Count; ++i)
        {
            IUpdatable updatable = mFrameUpdatables[i];
            if (mUpdatables.Contains(updatable))
            {
                updatable.OnUpdate();
            }
        }
    }
}
