using System.Collections.Generic;

/// <summary>
/// An analytics event: a name and the parameters reported with it. Subclasses set Name in their
/// constructor and merge their own fields with GenericParameter in GetData; a plain event reports
/// GenericParameter as it is.
/// </summary>
public class BaseAnalyticEvent
{
    private Dictionary<string, object> mGenericParameter = new Dictionary<string, object>();

    /// <summary>
    /// The event name the backend receives.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Set on the events the loading steps send (title and convention loading screens).
    /// </summary>
    public bool IsDuringLoading { get; set; }

    /// <summary>
    /// Parameters shared by every kind of event; never null (null sets an empty dictionary).
    /// </summary>
    public Dictionary<string, object> GenericParameter
    {
        get { return mGenericParameter; }
        set { mGenericParameter = value ?? new Dictionary<string, object>(); }
    }

    public virtual Dictionary<string, object> GetData()
    {
        return GenericParameter;
    }

    /// <summary>
    /// Empties the shared parameters so the event can be reused.
    /// </summary>
    public virtual void Clear()
    {
        mGenericParameter.Clear();
    }
}
