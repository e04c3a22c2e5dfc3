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

    public delegate void UploadDidStartDelegate(int videoId);
    public delegate void ThumbnailTextureReadyDelegate(UnityEngine.Texture2D texture, bool portrait);

    /// <summary>Raised when a recording starts uploading; never here, as nothing is recorded.</summary>
    public static event UploadDidStartDelegate UploadDidStart { add { } remove { } }

    /// <summary>Raised when the thumbnail of a recording is ready; never here, as nothing is recorded.</summary>
    public static event ThumbnailTextureReadyDelegate ThumbnailTextureReady { add { } remove { } }

    public static bool IsSupported()
    {
        return false;
    }

    public static bool IsRecordingSupported()
    {
        return false;
    }

    public static bool IsRecording()
    {
        return false;
    }

    /// <summary>Recording is unsupported here, so starting does nothing.</summary>
    public static void StartRecording()
    {
    }

    public static void StopRecording()
    {
    }

    /// <summary>There is no recording to play back, no sharing window and no video feed here.</summary>
    public static void PlayLastRecording()
    {
    }

    public static void ShowSharingModal()
    {
    }

    public static void Show()
    {
    }

    public static bool FaceCamIsSessionRunning()
    {
        return false;
    }

    /// <summary>There is no face camera here, so no session starts.</summary>
    public static void FaceCamStartSession()
    {
    }

    public static void FaceCamStopSession()
    {
    }
}
