namespace BelmeZa
{
    public enum TriStateBool
    {
        Undefined,
        False,
        True
    }

    /// <summary>How a log4net configuration is applied: merged into the current one or replacing it.</summary>
    public enum ConfigUpdateMode
    {
        Undefined,
        Merge,
        Overwrite
    }

    /// <summary>log4net's levels by their Level.Value numbers, with Undefined for no level.</summary>
    public enum LevelValues
    {
        Undefined = 0,
        All = int.MinValue,
        Debug = 30000,
        Info = 40000,
        Warn = 60000,
        Error = 70000,
        Fatal = 110000,
        Off = int.MaxValue
    }

    /// <summary>Marks a logging event property whose value must be fixed before the event is kept.</summary>
    public interface IFixingRequired
    {
    }
}
