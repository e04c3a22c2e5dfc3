// Stand-in for the GameSparks client: not its code; written from what the game's scripts call.
namespace GameSparks.Core
{
    public interface IGSPlatform
    {
        /// <summary>The signed-in player, or null.</summary>
        string UserId { get; }

        /// <summary>This device, as the service knows it.</summary>
        string DeviceId { get; }
    }

    /// <summary>
    /// The client's session with the service (GSServer.Instance): who is signed in on this device.
    /// </summary>
    public static class GS
    {
        private sealed class Platform : IGSPlatform
        {
            public string UserId { get; set; }
            public string DeviceId { get; set; }
        }

        private static readonly Platform s_Platform = new Platform { DeviceId = System.Environment.MachineName };

        public static IGSPlatform GSPlatform
        {
            get { return s_Platform; }
        }

        public static bool Authenticated
        {
            get { return s_Platform.UserId != null; }
        }

        /// <summary>Whether the service can be reached; when not, every request comes back with an error.</summary>
        public static bool Available
        {
            get { return GSServer.Instance.IsReachable; }
        }

        /// <summary>Sets who this device is (stand-in only; the real client reads it from the device).</summary>
        public static void SetDeviceId(string aDeviceId)
        {
            s_Platform.DeviceId = aDeviceId;
        }

        /// <summary>Forgets the signed-in player, as a new session does.</summary>
        public static void Reset()
        {
            s_Platform.UserId = null;
        }

        internal static void SignedIn(string aUserId)
        {
            s_Platform.UserId = aUserId;
        }
    }
}
