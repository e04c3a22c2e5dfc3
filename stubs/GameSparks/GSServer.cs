// Stand-in for the GameSparks service: not its code. It plays the sign-in service and the game's
// server scripts for the save slots (events FetchPlayerSaveStates, UpdatePlayerSaveState and
// DeletePlayerSaveState); any other event comes back with an error.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameSparks.Core
{
    /// <summary>
    /// The service the requests reach, answering at once. Each player's save slots (JSON text by
    /// index) are kept in memory, and also in StorageFolder (one file per player) when it is set.
    /// </summary>
    public class GSServer
    {
        private static GSServer s_Instance = new GSServer();

        private readonly Dictionary<string, List<string>> m_SaveStates = new Dictionary<string, List<string>>();

        public static GSServer Instance
        {
            get { return s_Instance; }
            set { s_Instance = value ?? new GSServer(); }
        }

        /// <summary>False plays a network failure: every request errs.</summary>
        public bool IsReachable { get; set; } = true;

        /// <summary>Where the slots are kept on disk; null keeps them in memory only.</summary>
        public string StorageFolder { get; set; }

        /// <summary>The player signed in from a device: one player per device.</summary>
        internal string AuthenticateDevice(string aDeviceId)
        {
            return "device-" + aDeviceId;
        }

        /// <summary>The player of a Google Play account; the token is trusted as given.</summary>
        internal string AuthenticateGooglePlay(string aAccessToken, string aDisplayName)
        {
            return string.IsNullOrEmpty(aAccessToken) ? null : "google-" + aDisplayName;
        }

        /// <summary>The save slots of a player, oldest index first (a slot never written is "").</summary>
        public IList<string> GetSaveStates(string aUserId)
        {
            return Slots(aUserId).AsReadOnly();
        }

        /// <summary>Runs the game's server script for the event; null data means an unknown event.</summary>
        internal GSData HandleEvent(string aUserId, string aEventKey, GSData aAttributes)
        {
            List<string> slots = Slots(aUserId);
            switch (aEventKey)
            {
                case "FetchPlayerSaveStates":
                {
                    var list = new List<GSData>();
                    for (int index = 0; index < slots.Count; index++)
                        list.Add(new GSData(new Dictionary<string, object> { { "Index", index }, { "JsonData", slots[index] } }));
                    return new GSData(new Dictionary<string, object> { { "PlayerSaveStates", list } });
                }
                case "UpdatePlayerSaveState":
                {
                    int index = (int)(aAttributes.GetLong("Index") ?? 0);
                    while (slots.Count <= index)
                        slots.Add(string.Empty);
                    slots[index] = aAttributes.GetString("JsonData") ?? string.Empty;
                    Store(aUserId, slots);
                    return new GSData();
                }
                case "DeletePlayerSaveState":
                {
                    int index = (int)(aAttributes.GetLong("Index") ?? 0);
                    if (index < slots.Count)
                        slots[index] = string.Empty;
                    Store(aUserId, slots);
                    return new GSData();
                }
                default:
                    return null;
            }
        }

        private List<string> Slots(string aUserId)
        {
            List<string> slots;
            if (!m_SaveStates.TryGetValue(aUserId, out slots))
            {
                string file = FileOf(aUserId);
                slots = file != null && File.Exists(file)
                    ? JsonSerializer.Deserialize<List<string>>(File.ReadAllText(file))
                    : new List<string>();
                m_SaveStates[aUserId] = slots;
            }
            return slots;
        }

        private void Store(string aUserId, List<string> aSlots)
        {
            string file = FileOf(aUserId);
            if (file == null)
                return;
            Directory.CreateDirectory(StorageFolder);
            File.WriteAllText(file, JsonSerializer.Serialize(aSlots));
        }

        private string FileOf(string aUserId)
        {
            return string.IsNullOrEmpty(StorageFolder) ? null : Path.Combine(StorageFolder, aUserId + ".json");
        }
    }
}
