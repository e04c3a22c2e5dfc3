// Stand-in for the Everyplay SDK: not its code; written from what the game's scripts call.
using System.Collections.Generic;

/// <summary>
/// The video-recording SDK. No device here records video or has a face camera; metadata set for the
/// next recording is kept in Metadata.
/// </summary>
public static class Everyplay
{
    public static readonly Dictionary<string, object> Metadata = new Dictionary<string, object>();

    public static void SetMetadata(string aKey, object aValue)
    {
        Metadata[aKey] = aValue;
    }

    public static bool FaceCamIsVideoRecordingSupported()
    {
        return false;
    }
}
