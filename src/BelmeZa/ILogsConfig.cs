/*
 * Contract for a class that sets up logging when Debug is first used.
 */
namespace BelmeZa
{
    public interface ILogsConfig
    {
        void Initialize();
    }
}
