/*
 * Bundles the logger, application and resolution services that atlas code reaches through one
 * bridge object.
 */
using BelmeZa.AtlasMaker.Interface;

namespace BelmeZa.AtlasMaker.Bridge
{
    public interface IRuntimeBridge
    {
        Interface.ILogger Logger { get; set; }

        IApplication Application { get; set; }

        IResolution Resolution { get; set; }
    }
}
