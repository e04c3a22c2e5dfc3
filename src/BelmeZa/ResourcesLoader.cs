/*
 * Keeps a local index of downloadable asset bundles and serves resources and scenes from them,
 * falling back to Unity's Resources for anything not mapped to a bundle. CheckForUpdates fetches a
 * remote config, and ReadNewConfig compares it with the index. Changed bundles are either queued
 * in an update content for UpdateAllBundle or LoadBundle to download, or written straight into the
 * index by UpdateRData. Downloads land in a temp folder, and FinalizeUpdate moves them into
 * SavedAssets, marks their entries Valid and saves the index through ProfileManager; LoadConfig
 * must run before any server check so the saved index is read first. Two maps are shared
 * throughout: _bundlesInfo from bundle key to bundle info, and _resourcesInfos from each RData to
 * its bundle key. Open bundles are reference counted and may be held open by a timer, and the
 * nested InternalLoader plugs all this into the Data loading system.
 */
using AllalorTools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using AllalorTools.Net;
using JetBrains.Annotations;
using OptimizedSerialization;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Singleton MonoBehaviour; the setup lives in Init rather than in the constructor, which
    /// registers the loader with Data and the save hooks with ProfileManager.
    /// </summary>
    [AllalorManager]
    public class ResourcesLoader : MonoSingleton<ResourcesLoader>
    {
        /// <summary>
        /// Suffix added to a bundle key to name the index entry of the streamed-scene file that
        /// goes with it, e.g. key levels gives levels_StreamedScene; LoadBundle strips it again to
        /// reach the main entry.
        /// </summary>
        private const string s_StreamedSceneTag = "_StreamedScene";
        /// <summary>
        /// Format version handed to ProfileManager with the save hooks; BundleSave writes the
        /// version 1 layout and BundleLoadAsync reads both 0, which has no last read path, and 1.
        /// </summary>
        private const int SERIALIZE_VERSION = 1;

        /// <summary>
        /// Set in Init; every method that logs dereferences it, so Init must have run first.
        /// </summary>
        [CanBeNull]
        private static InternalLogWrapper s_Log;

        /// <summary>
        /// Settings used when CheckForUpdates runs with none set, or when the RData passed to it
        /// has no AssetBundleSettings target.
        /// </summary>
        public RData m_DefaultSettings; 

        /// <summary>
        /// Seconds a bundle opened by LoadDataFromBundle stays open after its last reference is
        /// released; CloseBundleForTime counts it down.
        /// </summary>
        public float m_DefaultOpenTimer = 10;

        /// <summary>
        /// Active settings, kept across calls, so every later check, download and OpenBundle uses
        /// the last settings passed in.
        /// </summary>
        protected AssetBundleSettings m_CurrentSettings = null;
        /// <summary>
        /// Version of the last bundle set committed by FinalizeUpdate; saved and restored with the
        /// index.
        /// </summary>
        protected int                 m_BundleVersion    = 0;
        /// <summary>
        /// SavedAssets folder under persistentDataPath, set by InitFileWriter; finished bundle
        /// files live here.
        /// </summary>
        protected string              m_DirectoryOutput  = string.Empty;
        /// <summary>
        /// Temp folder inside SavedAssets where downloads are written before FinalizeUpdate moves
        /// them.
        /// </summary>
        protected string              m_DirectoryTmpOutput = string.Empty;
        /// <summary>
        /// Bundle root of the last config that parsed; when m_ForceConfigDownload is off, a
        /// matching root makes CheckForUpdates skip the download.
        /// </summary>
        protected string              m_LastBundleReadPath       = String.Empty;

        /// <summary>
        /// Index keyed by bundle key, plus key and s_StreamedSceneTag for scene files; Valid marks
        /// entries whose files are on disk and ready to open.
        /// </summary>
        private Dictionary<string, BundleInfos> _bundlesInfo = new Dictionary<string, BundleInfos>();
        
        /// <summary>
        /// Maps each RData served from a bundle to its bundle key; an RData absent here is loaded
        /// from Resources instead.
        /// </summary>
        private Dictionary<RData, string>     _resourcesInfos = new Dictionary<RData, string>();

        /// <summary>
        /// Bundles currently open, each with a request count raised by OpenBundle and lowered by
        /// CloseBundle.
        /// </summary>
        private readonly Dictionary<string, OpenedBundle> _openedBundles      = new Dictionary<string, OpenedBundle>();
        /// <summary>
        /// Seconds left before a timed bundle may close; while its key is here, CloseBundle leaves
        /// the bundle open even at zero requests.
        /// </summary>
        private readonly Dictionary<string, float>        _openedBundlesTimer = new Dictionary<string, float>();

        /// <summary>
        /// Client of the download in progress; replaced for each download and disposed after it.
        /// </summary>
        private DownloadClient      m_Request    = null;
        /// <summary>
        /// Component added in Init and registered with Data; it reads the maps of this instance.
        /// </summary>
        private InternalLoader      m_Loader     = null;

        // Used for ugly transition from old way to new way
        private AssetbundleUpdateContent _oldUpdateWayContent = null;

        /// <summary>
        /// Completion flag shared by the config download and the bundle downloads, filled by the
        /// client callbacks and polled each frame; since every download signals through this one
        /// value, the wait loops depend on a single download running at a time.
        /// </summary>
        private DownloadCompletedState m_DownloadCompletedState = new DownloadCompletedState();

        /// <summary>
        /// Writes, moves and deletes bundle files; InitFileWriter picks the implementation by
        /// platform.
        /// </summary>
        protected IAssetBundleWriter m_FileWriter;

        /// <summary>
        /// Raised by LogAssetBundleError with error type, file or URL, and message; with no
        /// subscriber the error goes to the log instead.
        /// </summary>
        public static event Action<AssetBundleError, string, string> OnAssetBundleError
        {
            add { s_OnAssetBundleError += value; }
            remove { s_OnAssetBundleError -= value; }
        }
        /// <summary>
        /// Raised at the end of each path of CheckForUpdates_Internal, including refusal, download
        /// failure and skipped download, so this event alone does not tell success from failure.
        /// </summary>
        public static event Action OnCheckForUpdatesDone
        {
            add { s_OnCheckForUpdatesDone += value; }
            remove { s_OnCheckForUpdatesDone -= value; }
        }

        /// <summary>
        /// Raised when a queued update run actually starts, once it holds the download slot.
        /// </summary>
        public static event Action OnBundleUpdateBegin
        {
            add { s_OnBundleUpdateBegin += value; }
            remove { s_OnBundleUpdateBegin -= value; }
        }
        /// <summary>
        /// Raised when an update run ends, after a disk space failure or after the download loop,
        /// whether or not FinalizeUpdate ran.
        /// </summary>
        public static event Action OnBundleUpdateEnd
        {
            add { s_OnBundleUpdateEnd += value; }
            remove { s_OnBundleUpdateEnd -= value; }
        }

        /// <summary>
        /// Raised by PreLoadAllBundle_Internal after it rebuilds the RData map.
        /// </summary>
        public static event Action OnBundleLoadEnd
        {
            add { s_OnBundleLoadEnd += value; }
            remove { s_OnBundleLoadEnd -= value; }
        }

        /// <summary>
        /// Set by LoadConfig or LoadConfigAsync; CheckForUpdates_Internal refuses to contact the
        /// server until it is true, so the server config is not merged into an index not yet read
        /// from disk.
        /// </summary>
        private bool _configLoaded = false;

        public ResourcesLoader()
        {
        }

        /// <summary>
        /// The logger is created first because every logging method uses s_Log.
        /// </summary>
        protected override void Init()
        {
            s_Log = Debug.GetInternalLogger(Debug.GenerateLoggerName(typeof(ResourcesLoader)));

            // The loader gets this instance before Data learns of it, so any load routed to it can
            // reach the maps.
            m_Loader = gameObject.AddComponent<InternalLoader>();
            m_Loader.Init(this);

            Data.RegisterDataLoader(m_Loader);

            InitFileWriter();
            // The class name is the profile key that LoadConfig and the SaveDataToFile calls also
            // use, so they all read and write this same index through the hooks given here.
            ProfileManager.InstanceQuick.Register(GetType().Name, BundleLoadAsync, 100u, BundleSave, BundleReset, SERIALIZE_VERSION, false, false);
        }


        /// <summary>
        /// Undoes both registrations made in Init, so neither ProfileManager nor Data keeps calling
        /// into a destroyed instance.
        /// </summary>
        protected void OnDestroy()
        {
            ProfileManager.InstanceQuick.Unregister(GetType().Name, false);
            Data.UnRegisterDataLoader(m_Loader);
            base.OnDestroy();
        }

        /// <summary>
        /// Coroutine whose last yielded value is the loaded asset, which
        /// InternalLoader.LoadResources reads as the routine's Value. It opens the bundle with a
        /// timer of m_DefaultOpenTimer, so the final CloseBundle releases this request while the
        /// timer keeps the bundle open for further loads; on a failed or unfinished request it
        /// releases and ends without yielding an asset.
        /// </summary>
        private IEnumerator LoadDataFromBundle(RData a_Data)
        {
            // The map indexer throws KeyNotFoundException when a_Data has no bundle mapping;
            // InternalLoader checks _resourcesInfos before calling.
            WWW bundle = OpenBundleForTime(_resourcesInfos[a_Data], m_DefaultOpenTimer);
            // Null when the entry is not Valid; the bundle was then not opened, so the CloseBundle
            // below finds nothing and does nothing.
            if (bundle != null)
            {
                yield return bundle;

                if (!(String.IsNullOrEmpty(bundle.error) && bundle.isDone))
                {
                    CloseBundle(_resourcesInfos[a_Data]);
                    yield break;
                }

                // The asset name comes from AssetBundleName, not the RData name; LoadAsset is
                // synchronous and the object itself is yielded as the result.
                yield return bundle.assetBundle.LoadAsset(a_Data.AssetBundleName, a_Data.type);
            }
            CloseBundle(_resourcesInfos[a_Data]);
        }

        /// <summary>
        /// Synchronous load that succeeds only when the bundle is already open and its request has
        /// finished; it takes and releases its own reference around LoadAsset. Every other case,
        /// including a bundle still downloading, falls through to the error and returns null.
        /// </summary>
        private UnityEngine.Object GetDataFromBundle(RData a_Data)
        {
            if (_openedBundles.ContainsKey(_resourcesInfos[a_Data]))
            {
                // Adds a reference to the open bundle; both paths below release it.
                WWW bundle = OpenBundle(_resourcesInfos[a_Data], _bundlesInfo[_resourcesInfos[a_Data]].m_Version);
                if (bundle.isDone && String.IsNullOrEmpty(bundle.error))
                {
                    var asset = bundle.assetBundle.LoadAsset(a_Data.AssetBundleName, a_Data.type);
                    CloseBundle(_resourcesInfos[a_Data]);
                    return asset;
                }
                CloseBundle(_resourcesInfos[a_Data]);
            }
            s_Log.Error($"You are trying to .target a resources in an AssetBundle without having the assetbundle opened before or the resources in the caching system.\nTry to use .Load() on your RData before the .target or keep your assetbundle open with ResourcesLoader.Instance.OpenBundle()\nResource : {a_Data}\nassetbundle : {_resourcesInfos[a_Data]}");
            return null;
        }

        /// <summary>
        /// True once the index has any entry, e.g. after LoadConfig read a saved index.
        /// </summary>
        public bool LocalConfigExist
        {
            get { return _bundlesInfo.Count > 0; }
        }
        /// <summary>
        /// True once any RData is mapped to a bundle.
        /// </summary>
        public bool AssetBundleReady
        {
            get { return _resourcesInfos.Count > 0; }
        }
        /// <summary>
        /// Bytes queued for the pending update, main files plus scene files; 0 before any check has
        /// built an update.
        /// </summary>
        public int UpdateSize
        {
            get
            {
                if(_oldUpdateWayContent == null)
                {
                    return 0;
                }

                return _oldUpdateWayContent.m_UpdateSize;
            }
        }
        /// <summary>
        /// Fraction of UpdateSize received so far, e.g. 3000 of 12000 gives 0.25; with UpdateSize 0
        /// this is float division by zero, giving NaN or infinity rather than an exception.
        /// </summary>
        public float DownloadProgress
        {
            get
            {
                if(_oldUpdateWayContent == null)
                {
                    return 0;
                }

                return (float)_oldUpdateWayContent.m_DownloadProgress / (float)_oldUpdateWayContent.m_UpdateSize;
            }
        }
        /// <summary>
        /// Version of the last committed bundle set.
        /// </summary>
        public int AssetBundleVersion
        {
            get { return m_BundleVersion; }
        }

        /// <summary>
        /// Reset hook given to ProfileManager; replaces both maps with empty ones and leaves open
        /// bundles and m_BundleVersion as they are.
        /// </summary>
        public void BundleReset()
        {
            _bundlesInfo    = new Dictionary<string, BundleInfos>();
            _resourcesInfos = new Dictionary<RData, string>();
        }

        /// <summary>
        /// Save hook: writes version, last read path, then both maps, in the order BundleLoadAsync
        /// reads them for version 1.
        /// </summary>
        private void BundleSave(BinaryWriter aOutStrm)
        {
            OptzSerializer<int>.Write(aOutStrm, m_BundleVersion);
            OptzSerializer<string>.Write(aOutStrm, m_LastBundleReadPath);
            OptzSerializerClassValue<Dictionary<string, BundleInfos>, string, BundleInfos>.Write(aOutStrm, _bundlesInfo);
            OptzSerializerClassKey<Dictionary<RData, string>, RData, string>.Write(aOutStrm, _resourcesInfos);
        }

        /// <summary>
        /// Load hook: reads the header fields by saved version, then rebuilds both maps, yielding a
        /// frame after each map and after roughly every aMaxIterations RData while registering them
        /// in RDataDictionary. RData whose type no longer exists stay mapped but are not
        /// registered, and their type names are logged once at debug level.
        /// </summary>
        private IEnumerator BundleLoadAsync(BinaryReader aInStrm, int aVersion, uint aMaxIterations)
        {
            // Version 0 data holds no last read path, so m_LastBundleReadPath keeps its current
            // value.
            if (aVersion == 0)
            {
                OptzSerializer<int>.Read(aInStrm, out m_BundleVersion);
            }
            else if (aVersion == 1)
            {
                OptzSerializer<int>.Read(aInStrm, out m_BundleVersion);
                OptzSerializer<string>.Read(aInStrm, out m_LastBundleReadPath);
            }
            _bundlesInfo = new Dictionary<string, BundleInfos>();
            OptzSerializerClassValue<Dictionary<string, BundleInfos>, string, BundleInfos>.Read(aInStrm, ref _bundlesInfo);
            yield return null;
            _resourcesInfos = new Dictionary<RData, string>();
            OptzSerializerClassKey<Dictionary<RData, string>, RData, string>.Read(aInStrm, ref _resourcesInfos);
            yield return null;
            
            HashSet<string> lMissingTypes = null;
            int iterations = 0;

            foreach (var k in _resourcesInfos.Keys)
            {
                // Post-increment: with aMaxIterations 100 the first yield comes before the 102nd
                // key, and the counter then restarts at 0.
                if(iterations++ > aMaxIterations)
                {
                    iterations = 0;
                    yield return null;
                }

                if (!k.TypeExists())
                {
                    // Created only on the first missing type, so the usual case allocates nothing.
                    lMissingTypes = lMissingTypes ?? new HashSet<string>();

                    lMissingTypes.Add(k.TypeName);
                    continue;
                }

                RDataDictionary.AddValue(k.GUID, new RDataValue(k));
            }

            // The list text is built only when debug logging is on.
            if (s_Log.IsDebugEnabled && lMissingTypes != null)
            {
                var lMissingTypeStr = new StringBuilder();

                foreach (var lMissingType in lMissingTypes)
                {
                    lMissingTypeStr.AppendLine(lMissingType);
                }

                s_Log.DebugFormat("Some types wasn't found but was ignored from AssetBundle loading:\n{0}", lMissingTypeStr);
            }
        }

        /// <summary>
        /// Virtual so a subclass can pick another writer or folder; the two folders set here prefix
        /// every path from GetAssetBundleDiskPosition and GetAssetBundleTempDiskPosition.
        /// </summary>
        protected virtual void InitFileWriter()
        {
            if (Application.isWebPlayer)
            {
                m_FileWriter = new AssetBundleWebWriter();
            }
            else
            {
                m_FileWriter = new AssetBundleWriter();
            }

            m_DirectoryOutput = string.Format("{0}/SavedAssets", Application.persistentDataPath);
            m_DirectoryTmpOutput = string.Format("{0}/SavedAssets/Temp", Application.persistentDataPath);
        }

        /// <summary>
        /// Reads the saved index synchronously through ProfileManager and the hooks registered in
        /// Init, then allows server checks.
        /// </summary>
        public void LoadConfig()
        {
            ProfileManager.InstanceQuick.LoadDataFromFile(GetType().Name, false);
            _configLoaded = true;
        }

        /// <summary>
        /// Coroutine form of LoadConfig; the flag is set only after ProfileManager's routine has
        /// finished.
        /// </summary>
        public IEnumerator LoadConfigAsync()
        {
            yield return ProfileManager.InstanceQuick.LoadDataFromFileAsync(GetType().Name, false);
            _configLoaded = true;
        }

        /// <summary>
        /// If the target is not AssetBundleSettings the as cast gives null, and CheckForUpdates()
        /// then falls back to m_DefaultSettings.
        /// </summary>
        public Coroutine CheckForUpdates(RData aSettings)
        {
            return CheckForUpdates(aSettings.target as AssetBundleSettings);
        }

        /// <summary>
        /// The settings stay stored for every later call too.
        /// </summary>
        public Coroutine CheckForUpdates(AssetBundleSettings aSettings)
        {
            m_CurrentSettings = aSettings;
            return CheckForUpdates();
        }

        /// <summary>
        /// Runs the check with updateRDataEntry false, so changed bundles are queued for
        /// UpdateAllBundle instead of written into the index.
        /// </summary>
        public Coroutine CheckForUpdates()
        {
            if (m_CurrentSettings == null)
            {
                m_CurrentSettings = m_DefaultSettings.target as AssetBundleSettings;
            }

            return StartCoroutine(CheckForUpdates_Internal(false));
        }

        /// <summary>
        /// Downloads what the last CheckForUpdates queued; returns null when no check has built an
        /// update yet. Progress restarts at 0 for this run.
        /// </summary>
        public Coroutine UpdateAllBundle()
        {
            if (_oldUpdateWayContent == null)
            {
                return null;
            }

            _oldUpdateWayContent.m_DownloadProgress = 0;
            return StartUpdateAllBundle_Internal(_oldUpdateWayContent);
        }

        /// <summary>
        /// Same cast and fallback as the RData overload of CheckForUpdates.
        /// </summary>
        public Coroutine UpdateRData(RData aSettings)
        {
            return UpdateRData(aSettings.target as AssetBundleSettings);
        }

        public Coroutine UpdateRData(AssetBundleSettings aSettings)
        {
            m_CurrentSettings = aSettings;
            return UpdateRData();
        }

        /// <summary>
        /// Runs the check with updateRDataEntry true: ReadNewConfig then edits the index directly,
        /// marking changed bundles not Valid and dropping removed ones, and queues nothing.
        /// </summary>
        public Coroutine UpdateRData()
        {
            return StartCoroutine(CheckForUpdates_Internal(true));
        }

        /// <summary>
        /// Fetches the remote config at root plus name and hands it to ReadNewConfig, whose
        /// addToUpdate is the inverse of updateRDataEntry; problems are reported through
        /// LogAssetBundleError.
        /// </summary>
        private IEnumerator CheckForUpdates_Internal(bool updateRDataEntry)
        {
            if (!_configLoaded)
            {
                LogAssetBundleError(AssetBundleError.ConfigurationLoading, "", "You have to call LoadConfig before any server access or your local configuration will be corrupted !");
                if (s_OnCheckForUpdatesDone != null)
                {
                    s_OnCheckForUpdatesDone();
                }
            }
            else if(m_ForceConfigDownload || m_LastBundleReadPath != m_CurrentSettings.m_AssetsBundleRoot) // check if AssetBundleRoot changed
            {
                // Reset before starting, so the wait loop below cannot see the completion of an
                // earlier download.
                m_DownloadCompletedState.Reset();
                string lAssetbundleUrl = m_CurrentSettings.m_AssetsBundleRoot + m_CurrentSettings.m_AssetsBundleName;
                m_Request = new DownloadClient();
                m_Request.DownloadDataAsync(new Uri(lAssetbundleUrl));
                // The handler reaches the struct through this, so Complete changes the field
                // itself and the loop below sees it.
                m_Request.DownloadDataCompleted += (aBytes, aException, aCancelled) =>
                {
                    m_DownloadCompletedState.Complete(aBytes, aException);
                };

                while (!m_DownloadCompletedState.IsCompleted)
                {
                    yield return null;
                }

                if (m_DownloadCompletedState.Error != null)
                {
                    LogAssetBundleError(AssetBundleError.DownloadFailed, lAssetbundleUrl, m_DownloadCompletedState.Error.ToString());

                    if (s_OnCheckForUpdatesDone != null)
                    {
                        s_OnCheckForUpdatesDone();
                    }
                }
                else
                {
                    m_Request.Dispose();

                    // A completed download with no bytes counts as a failure.
                    if (m_DownloadCompletedState.Data == null)
                    {
                        LogAssetBundleError(AssetBundleError.DownloadFailed, lAssetbundleUrl, "Invalid data received, got zero byte");
                    }
                    else
                    {
                        AssetBundleData lData = AssetBundleData.FromBytes(m_DownloadCompletedState.Data);

                        if (lData != null)
                        {
                            // Recorded only after a successful parse, so a failed parse lets the
                            // next check retry the same root.
                            m_LastBundleReadPath = m_CurrentSettings.m_AssetsBundleRoot;
                            ReadNewConfig(lData, !updateRDataEntry);
                        }
                        else
                        {
                            LogAssetBundleError(AssetBundleError.ParsingBinaryFailed, lAssetbundleUrl, "Error parsing binary file");
                        }
                    }

                    if (s_OnCheckForUpdatesDone != null)
                    {
                        s_OnCheckForUpdatesDone();
                    }
                }
            }
            else // we don't force config download and AssetBundleRoot variable is the one from our last config read so we don't go any further
            {
                if (s_OnCheckForUpdatesDone != null)
                {
                    s_OnCheckForUpdatesDone();
                }
            }
        }


        /// <summary>
        /// Queues an update run: the coroutine starts now but waits in UpdateAllBundle_Internal
        /// until its PendingRoutine reaches the head of _pendingRoutines and no other run holds the
        /// slot; the ID is the hash of the current real time.
        /// </summary>
        private Coroutine StartUpdateAllBundle_Internal(AssetbundleUpdateContent a_AssetbundleUpdate)
        {
            var lHash = Time.realtimeSinceStartup.GetHashCode();
            // The entry is enqueued after the start call, so the routine may first find the queue
            // empty or headed by another entry; its wait loop covers both.
            var lCoroutine = this.StartCoroutineAdvanced(UpdateAllBundle_Internal(lHash, a_AssetbundleUpdate));
            _pendingRoutines.Enqueue(new PendingRoutine(lHash, lCoroutine));

            return lCoroutine;
        }

        /// <summary>
        /// Runs one queued update: checks disk space, downloads each bundle that needs it, and its
        /// scene file, into temp, stops at the first failure, and calls FinalizeUpdate only if
        /// every download succeeded.
        /// </summary>
        private IEnumerator UpdateAllBundle_Internal(int a_Hash, AssetbundleUpdateContent a_AssetbundleUpdate)
        {
            // Waits while another run holds _curentDownloadCoroutine, the queue is empty, or the
            // head belongs to another run, so runs proceed one at a time in enqueue order.
            while (_curentDownloadCoroutine != null || _pendingRoutines.Count == 0 || _pendingRoutines.Peek().m_RoutineID != a_Hash)
                yield return null;

            // Removes the routine enqueued by StartUpdateAllBundle_Internal from the routine queue
            var lHead = _pendingRoutines.Dequeue();
            // Takes the download slot; it is cleared again on both exits below so the next queued
            // run can start.
            _curentDownloadCoroutine = lHead.m_Routine;

            if (s_OnBundleUpdateBegin != null)
            {
                s_OnBundleUpdateBegin();
            }

            // Checked once against the whole update size, before any download starts.
            if (!CurrentDevice.HasStorageFreeSpace(a_AssetbundleUpdate.m_UpdateSize))
            {
                LogAssetBundleError(AssetBundleError.NotEnoughDiskSpace, a_AssetbundleUpdate.m_BundleVersionToUpdate.ToString(), "Unable to download an update because there is not enough available space on disk.");

                if (s_OnBundleUpdateEnd != null)
                {
                    s_OnBundleUpdateEnd();
                }

                // Stopping this routine and clearing the slot lets the next queued run go ahead.
                StopCoroutine(_curentDownloadCoroutine);
                _curentDownloadCoroutine = null;

                yield break;
            }

            bool lHasFailures = false;

            foreach (KeyValuePair<string, BundleInfos> kvp in a_AssetbundleUpdate.m_BundlesInfoToUpdate)
            {
                // Both callbacks read iDownloadProgress as a captured variable, not a copy, so the
                // reassignments before each download move the base they add to; e.g. base 5000 and
                // 1200 bytes received give progress 6200.
                Action<long, long> lProgressCallback    = null;
                Action<long, long> lProgressCallback2   = null;

                int iDownloadProgress = a_AssetbundleUpdate.m_DownloadProgress;

                lProgressCallback = (aReceived, aTotal) =>
                {
                    a_AssetbundleUpdate.m_DownloadProgress = Mathf.CeilToInt(iDownloadProgress + aReceived);
                };

                lProgressCallback2 = (aReceived, aTotal) =>
                {
                    a_AssetbundleUpdate.m_DownloadProgress = Mathf.CeilToInt(iDownloadProgress + aReceived);
                };

                // Skipped when the config gives no MD5 for it, or when it is already Valid locally
                // and, for a scene-linked bundle, its scene entry is Valid too.
                if ((string.IsNullOrEmpty(kvp.Value.m_MD5)
                    || (_bundlesInfo.ContainsKey(kvp.Key)
                    && _bundlesInfo[kvp.Key].Valid))
                    && (!kvp.Value.m_LinkedToStreamedScene || (_bundlesInfo.ContainsKey(kvp.Key + s_StreamedSceneTag) && _bundlesInfo[kvp.Key + s_StreamedSceneTag].Valid)))
                {
                    continue;
                }

                string lAssetBundleTempDiskPosition = GetAssetBundleTempDiskPosition(kvp.Value.m_Path);
                iDownloadProgress = a_AssetbundleUpdate.m_DownloadProgress;

                // A temp file whose MD5 matches needs no new download; FinalizeUpdate moves it
                // into place like a freshly downloaded file. A bundle linked to a streamed scene
                // goes on, so that its scene file is downloaded too.
                if (!Application.isWebPlayer && !kvp.Value.m_LinkedToStreamedScene && AllalorTools.IO.File.Exists(lAssetBundleTempDiskPosition) && MD5Hash.CompareHashToFile(kvp.Value.m_MD5, lAssetBundleTempDiskPosition))
                {
                    continue;
                }

                // Drops the last two segments of the root, e.g. a/b/V3/ becomes a/b/V3 then a/b,
                // giving a/b/V{version}/{path}; this expects the root to end with a slash after
                // its version folder.
                var root = m_CurrentSettings.m_AssetsBundleRoot.Substring(0, m_CurrentSettings.m_AssetsBundleRoot.LastIndexOf("/"));
                root = root.Substring(0, root.LastIndexOf("/"));
                string lAssetBundleUrl = $"{root}/V{kvp.Value.m_Version}/{kvp.Value.m_Path}";

                // For a scene-linked bundle the main download also uses the .unity3d name, while
                // still saving to the .assetbundle temp path.
                if (kvp.Value.m_LinkedToStreamedScene)
                {
					lAssetBundleUrl = lAssetBundleUrl.Replace(".assetbundle", ".unity3d"); 
                }

                m_Request = CreateAndStartDownloadClient(lAssetBundleUrl, lAssetBundleTempDiskPosition, lProgressCallback);
                // Polls the shared completion state that CreateAndStartDownloadClient has just
                // reset.
                while (!m_DownloadCompletedState.IsCompleted)
                    yield return null;

                // Once done, progress is set to the nominal size whatever was received, so it
                // stays in step with UpdateSize.
                a_AssetbundleUpdate.m_DownloadProgress = iDownloadProgress + kvp.Value.m_Size;

                if (m_DownloadCompletedState.Error != null)
                {
                    LogAssetBundleError(AssetBundleError.DownloadFailed, lAssetBundleUrl, m_DownloadCompletedState.Error.ToString());

                    lHasFailures = true;
                }
                
                m_Request.Dispose();

                // Second download for the scene file, saved beside the temp bundle with a .unity3d
                // extension; this URL is built from the root plus ../ instead of by trimming
                // segments.
                if (kvp.Value.m_LinkedToStreamedScene)
                {
                    lAssetBundleTempDiskPosition = GetAssetBundleTempDiskPosition(kvp.Value.m_Path).Replace(".assetbundle", ".unity3d");
                    lAssetBundleUrl = $"{m_CurrentSettings.m_AssetsBundleRoot}../V{kvp.Value.m_Version}/{kvp.Value.m_Path.Replace(".assetbundle", ".unity3d")}";

                    // A temp scene file that already hashes to m_MD5 is kept and not fetched
                    // again; a failed main download still ends the loop here.
                    if (!Application.isWebPlayer && AllalorTools.IO.File.Exists(lAssetBundleTempDiskPosition) && MD5Hash.CompareHashToFile(kvp.Value.m_MD5, lAssetBundleTempDiskPosition))
                    {
                        if (lHasFailures)
                        {
                            break;
                        }
                        continue;
                    }

                    iDownloadProgress = a_AssetbundleUpdate.m_DownloadProgress;
                    m_Request = CreateAndStartDownloadClient(lAssetBundleUrl, lAssetBundleTempDiskPosition, lProgressCallback2);
                    while (!m_DownloadCompletedState.IsCompleted)
                        yield return null;

                    a_AssetbundleUpdate.m_DownloadProgress = iDownloadProgress + kvp.Value.m_Size;

                    if (m_DownloadCompletedState.Error != null)
                    {
                        LogAssetBundleError(AssetBundleError.DownloadFailed, lAssetBundleUrl, m_DownloadCompletedState.Error.ToString());

                        lHasFailures = true;
                    }

                    m_Request.Dispose();
                }

                if (lHasFailures)
                {
                    break;
                }
            }

            // After any failure the index and final files stay untouched; downloaded temp files
            // remain, and a matching MD5 lets the next run reuse them.
            if (!lHasFailures)
            {
                FinalizeUpdate(a_AssetbundleUpdate);
            }

            if (s_OnBundleUpdateEnd != null)
            {
                s_OnBundleUpdateEnd();
            }

            StopCoroutine(_curentDownloadCoroutine);
            _curentDownloadCoroutine = null;
        }


        /// <summary>
        /// Creates the temp folder if needed, resets the shared completion state, starts the file
        /// download and wires completion and progress; the caller polls m_DownloadCompletedState
        /// and disposes the client.
        /// </summary>
        private DownloadClient CreateAndStartDownloadClient(string aBundleUrl, string aFullPath, Action<long, long> aProgressCallback)
        {
            var lDirectoryPath = Path.GetDirectoryName(aFullPath);
            Directory.CreateDirectory(lDirectoryPath);

            s_Log.DebugFormat("Starting download of file: {0}", aBundleUrl);
            var lWebClient = new DownloadClient();
            m_DownloadCompletedState.Reset();
            lWebClient.DownloadFileAsync(new Uri(aBundleUrl), aFullPath);
            lWebClient.DownloadFileCompleted += (aException, aCancelled) =>
            {
                m_DownloadCompletedState.Complete(aException);
            };
            lWebClient.DownloadProgressChanged += aProgressCallback;

            return lWebClient;
        }


        /// <summary>
        /// Rejects the whole config when its minimum app version is above the app's, logging
        /// DeprecatedApplication. Otherwise each bundle that passes the include filter and needs an
        /// update is queued into a fresh _oldUpdateWayContent when addToUpdate is true, or written
        /// into the index as not Valid; in that second case removed bundles are dropped and the
        /// index saved at once.
        /// </summary>
        private void ReadNewConfig(AssetBundleData newConfig, bool addToUpdate)
        {
            if (newConfig.m_MinimumAppVersion <= m_CurrentSettings.mAppVersion)
            {
                if (addToUpdate)
                {
                    // The new content replaces any earlier queue and carries the config's bundle
                    // version and removal list for FinalizeUpdate.
                    _oldUpdateWayContent = new AssetbundleUpdateContent { m_UpdateSize = 0, m_BundleVersionToUpdate = newConfig.m_BundleVersion, m_BundlesInfoToRemove = newConfig.m_RemovedBundles };
                }

                for (int i = 0; i < newConfig.m_AssetBundleInfos.Count; ++i)
                {
                    BundleInfos lCurrentBundle = newConfig.m_AssetBundleInfos[i];
                    string lCurrentbundleKey = lCurrentBundle.GetKeyName();
                    // The include filter runs first, so excluded bundles are neither queued nor
                    // indexed.
                    bool lShouldWeGetThisBundle = ShouldWeGetThisBundle(lCurrentbundleKey);

                    if(lShouldWeGetThisBundle && ShouldWeUpdateThisBundle(lCurrentbundleKey, lCurrentBundle))
                    {
                        if (addToUpdate)
                        {
                            AddBundleToUpdate(lCurrentbundleKey, lCurrentBundle);
                        }
                        else
                        {
                            UpdateBundleInfos(lCurrentbundleKey, lCurrentBundle);
                        }
                    }
                }

                if (!addToUpdate)
                {
                    RemoveBundles(newConfig.m_RemovedBundles);
					
					// save bundle config
					ProfileManager.InstanceQuick.SaveDataToFile(GetType().Name, false);
                }
            }
            else
            {
                LogAssetBundleError(AssetBundleError.DeprecatedApplication, m_CurrentSettings.m_AssetsBundleRoot + "/" + m_CurrentSettings.m_AssetsBundleName, "Minimum app version is " + newConfig.m_MinimumAppVersion + " while current app is at version " + m_CurrentSettings.mAppVersion);
            }
        }

        /// <summary>
        /// For each key, drops the index entry; if any RData still maps to it, those mappings go
        /// and its files are deleted from disk. A key that no RData maps to loses only its index
        /// entry and its files stay; unknown keys change nothing.
        /// </summary>
        public void RemoveBundles(List<string> aResourcesInfosToUpdate)
        {
            foreach (string bundle in aResourcesInfosToUpdate)
            {
                _bundlesInfo.Remove(bundle);
                // ContainsValue scans the whole map; the keys are gathered into a list first
                // because a Dictionary cannot change while it is enumerated.
                if (_resourcesInfos.ContainsValue(bundle))
                {
                    List<RData> lRdataToremove = new List<RData>();
                    foreach (KeyValuePair<RData, string> kvp in _resourcesInfos)
                    {
                        if (kvp.Value == bundle)
                        {
                            lRdataToremove.Add(kvp.Key);
                        }
                    }

                    foreach (RData dataToRemove in lRdataToremove)
                    {
                        _resourcesInfos.Remove(dataToRemove);
                    }
                    RemoveBundleFromDisk(bundle);
                }
            }
        }

        public void RemoveBundles(params string[] aResourcesInfosToUpdate)
        {
            RemoveBundles(new List<string>(aResourcesInfosToUpdate));
        }

        /// <summary>
        /// Deletes both the bundle file and the .unity3d scene file beside it; virtual so a
        /// subclass can use other storage.
        /// </summary>
        protected virtual void RemoveBundleFromDisk(string a_BundlePath)
        {
            m_FileWriter.Delete(GetAssetBundleDiskPosition(a_BundlePath));
            m_FileWriter.Delete(GetAssetBundleDiskPosition(a_BundlePath).Replace(".assetbundle", ".unity3d"));
        }

        /// <summary>
        /// Index update without download, used when addToUpdate is false. The RData map is rebuilt
        /// for the bundle first, a scene-linked bundle gets a fresh scene entry, and the main entry
        /// is stored with Valid false when it is new or newer than the local one; at equal or lower
        /// version the incoming object's own Valid value is stored.
        /// </summary>
        private void UpdateBundleInfos(string aBundleKey, BundleInfos bundleInfo)
        {
            UpdateResourcesInfos(aBundleKey, bundleInfo);

            if(bundleInfo.m_LinkedToStreamedScene)
            {
                // The scene entry takes the main entry's path with .unity3d, its version, scene
                // size and scene MD5.
                BundleInfos lStreamedSceneInfos = new BundleInfos(bundleInfo.m_Path.Replace(".assetbundle", ".unity3d"), bundleInfo.m_Version, bundleInfo.m_StreamedSceneSize, bundleInfo.m_SceneMD5, false, 0, string.Empty);
                if(_bundlesInfo.ContainsKey(aBundleKey + s_StreamedSceneTag))
                {
                    _bundlesInfo[aBundleKey + s_StreamedSceneTag] = lStreamedSceneInfos;
                }
                else
                {
                    _bundlesInfo.Add(aBundleKey + s_StreamedSceneTag, lStreamedSceneInfos);
                }
            }

            if (_bundlesInfo.ContainsKey(aBundleKey))
            {
                if(_bundlesInfo[aBundleKey].m_Version < bundleInfo.m_Version)
                {
                    bundleInfo.Valid = false;
                }
                _bundlesInfo[aBundleKey] = bundleInfo;
            }
            else
            {
                bundleInfo.Valid = false;
                _bundlesInfo.Add(aBundleKey, bundleInfo);
            }
        }

        /// <summary>
        /// Makes the RData map agree with bundleInfo's content list: e.g. if the bundle held A and
        /// B and now lists B and C, A is removed, B stays and C is added. An RData listed here but
        /// mapped to another bundle is moved to this one, and newly mapped RData are registered in
        /// RDataDictionary unless their type is missing.
        /// </summary>
        private void UpdateResourcesInfos(string aBundleKey, BundleInfos bundleInfo)
        {
            List<RData> lRDataToRemove = new List<RData>();

            foreach (KeyValuePair<RData, string> kvp in _resourcesInfos)
            {
                // Starts as every RData mapped to this bundle; entries still listed are taken out
                // below, leaving only the stale ones.
                if (kvp.Value == aBundleKey)
                {
                    lRDataToRemove.Add(kvp.Key);
                }
            }

            List<string> lugliTypeName = null;

            foreach (BundleData bundleData in bundleInfo.m_BundleData)
            {
                if (!_resourcesInfos.ContainsKey(bundleData.m_RData))
                {
                    // Mapped even when its type is missing; only the RDataDictionary registration
                    // is skipped.
                    _resourcesInfos.Add(bundleData.m_RData, aBundleKey);

                    if(!bundleData.m_RData.TypeExists())
                    {
                        if(lugliTypeName == null)
                        {
                            lugliTypeName = new List<string>();
                        }

                        lugliTypeName.Add(bundleData.m_RData.TypeName);
                        continue;
                    }

                    RDataAddResult lRes = RDataDictionary.AddValue(bundleData.m_RData.GUID, new RDataValue(bundleData.m_RData));
                    // Only UnknowError is reported; other add results pass silently.
                    if (lRes == RDataAddResult.UnknowError)
                    {
                        LogAssetBundleError(AssetBundleError.AddingError, m_CurrentSettings.m_AssetsBundleRoot + "/" + m_CurrentSettings.m_AssetsBundleName, string.Format("An error occured while adding value {0} to the RDataDictionary.", bundleData.m_RData));
                    }
                }
                else 
                {
                    _resourcesInfos[bundleData.m_RData] = aBundleKey;
                }

                if (lRDataToRemove.Contains(bundleData.m_RData))
                {
                    lRDataToRemove.Remove(bundleData.m_RData);
                }
            }

            if(lugliTypeName != null)
            {
				s_Log.DebugFormat("Some types wasn't found but was ignored from AssetBundle loading:\n{0}", string.Join("\n", lugliTypeName.ToArray()));
            }

            foreach (RData RDataToDelete in lRDataToRemove)
            {
                _resourcesInfos.Remove(RDataToDelete);
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException for a key already queued, so LoadBundle checks
        /// first and ReadNewConfig starts from a fresh content; the size counts the bundle plus its
        /// scene file.
        /// </summary>
        private void AddBundleToUpdate(string aBundleKey, BundleInfos bundleInfo)
        {
            _oldUpdateWayContent.m_BundlesInfoToUpdate.Add(aBundleKey, bundleInfo);
            _oldUpdateWayContent.m_UpdateSize += bundleInfo.m_Size + bundleInfo.m_StreamedSceneSize;
        }

        /// <summary>
        /// Flattens the bundle path into one file name, e.g. ui/menu.assetbundle becomes
        /// ui_menu.assetbundle inside SavedAssets.
        /// </summary>
        protected virtual string GetAssetBundleDiskPosition(string bundlePath)
        {
            return string.Format("{0}/{1}", m_DirectoryOutput, bundlePath.Replace("/", "_"));
        }

        /// <summary>
        /// Same flattening inside the Temp folder.
        /// </summary>
        protected virtual string GetAssetBundleTempDiskPosition(string bundlePath)
        {
            return string.Format("{0}/{1}", m_DirectoryTmpOutput, bundlePath.Replace("/", "_"));
        }

        /// <summary>
        /// With an empty include list every bundle is taken; otherwise the key must match one of
        /// the patterns. Regex.IsMatch is unanchored, so pattern ui matches key menu_ui_01 unless
        /// the pattern adds ^ and $.
        /// </summary>
        private bool ShouldWeGetThisBundle(string aBundleKey)
        {
            if(m_CurrentSettings.m_IncludedAssetbundles.Count > 0)
            {
                for(int i = 0; i < m_CurrentSettings.m_IncludedAssetbundles.Count; ++i)
                {
                    if(System.Text.RegularExpressions.Regex.IsMatch(aBundleKey, m_CurrentSettings.m_IncludedAssetbundles[i]))
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Decides in order: missing or not Valid locally, older local version, then at equal
        /// version a different MD5 when the config has one, which returns before the scene check.
        /// Otherwise a scene-linked bundle updates when its scene entry is missing or, outside the
        /// web player, its scene MD5 differs; a local version newer than the remote one also
        /// reaches this scene check.
        /// </summary>
        private bool ShouldWeUpdateThisBundle(string aBundleKey, BundleInfos bundleInfo)
        {
            if (!IsBundleAvailable(aBundleKey))
            {
                return true;
            }
            if (_bundlesInfo[aBundleKey].m_Version < bundleInfo.m_Version)
            {
                return true;
            }
            if(!Application.isWebPlayer)
            {
                if (_bundlesInfo[aBundleKey].m_Version == bundleInfo.m_Version)
                {
                    if(!string.IsNullOrEmpty(bundleInfo.m_MD5))
                    {
                        return _bundlesInfo[aBundleKey].m_MD5 != bundleInfo.m_MD5;
                    }
                }
            }

            if(bundleInfo.m_LinkedToStreamedScene)
            {
                // Continues with the scene entry's key, e.g. levels becomes levels_StreamedScene.
                aBundleKey += s_StreamedSceneTag;
                if(!_bundlesInfo.ContainsKey(aBundleKey))
                {
                    return true;
                }

                if(!Application.isWebPlayer)
                {
                    return bundleInfo.m_SceneMD5 != _bundlesInfo[aBundleKey].m_SceneMD5;
                }
            }

            return false;
        }

        public Coroutine LoadBundle(params RData[] aData)
        {
            return LoadBundle(new List<RData>(aData));
        }

        /// <summary>
        /// Queues the bundles behind the given RData that are not Valid yet and starts an update
        /// run. It reuses the existing content, so anything already queued by CheckForUpdates is
        /// downloaded too; RData without a bundle mapping are passed over.
        /// </summary>
        public Coroutine LoadBundle(List<RData> aData)
        {
            _oldUpdateWayContent = _oldUpdateWayContent ?? new AssetbundleUpdateContent();
            foreach (RData data in aData)
            {
                if (_resourcesInfos.ContainsKey(data))
                {
                    string bundleName = _resourcesInfos[data];
                    if (bundleName.EndsWith(s_StreamedSceneTag))
                    {
                        // A streamed-scene entry is queued through its main bundle, which
                        // downloads the scene file too.
                        bundleName = bundleName.Remove(bundleName.Length - s_StreamedSceneTag.Length);
                    }
                    // The indexer throws KeyNotFoundException if the mapped key has no index
                    // entry.
                    BundleInfos bundleData = _bundlesInfo[bundleName];

                    // The ContainsKey check avoids the ArgumentException AddBundleToUpdate would
                    // raise for a bundle queued twice.
                    if (!bundleData.Valid && !_oldUpdateWayContent.m_BundlesInfoToUpdate.ContainsKey(bundleName))
                    {
                        AddBundleToUpdate(bundleName, bundleData);
                    }
                }
            }

            return StartUpdateAllBundle_Internal(_oldUpdateWayContent);
        }

        /// <summary>
        /// Writes to the temp path; a write exception is reported as WritingAssetBundleFailed and
        /// turned into false instead of thrown.
        /// </summary>
        protected virtual bool SaveWWWOnDisk(byte[] download, string a_Url, string temporaryPath)
        {
            bool lSuccess = true;
            try
            {
                m_FileWriter.WriteOnDisk(temporaryPath, download);
            }
            catch (Exception e)
            {
                LogAssetBundleError(AssetBundleError.WritingAssetBundleFailed, a_Url, e.Message);
                lSuccess = false;
            }
            return lSuccess;
        }

        /// <summary>
        /// Commits a finished update run: moves each downloaded file from temp to its final place,
        /// replaces the index entries and marks them and their scene entries Valid, applies the
        /// config's removals, records the bundle version and saves the index through
        /// ProfileManager.
        /// </summary>
        protected virtual void FinalizeUpdate(AssetbundleUpdateContent a_UpdateContent)
        {
            foreach (KeyValuePair<string, BundleInfos> kvp in a_UpdateContent.m_BundlesInfoToUpdate)
            {
                // Entries that are already valid are skipped, so re-running a finished update
                // changes nothing on disk; a bundle not yet in the index is taken.
                if(!_bundlesInfo.ContainsKey(kvp.Key) || !_bundlesInfo[kvp.Key].Valid)
                {
                    UpdateResourcesInfos(kvp.Key, kvp.Value);

                    // Bundles without an MD5 were passed over by the download loop, so they have
                    // no temp file to move.
                    if (!string.IsNullOrEmpty(kvp.Value.m_MD5))
                    {
                        m_FileWriter.Move(GetAssetBundleTempDiskPosition(kvp.Value.m_Path), GetAssetBundleDiskPosition(kvp.Value.m_Path));
                    }
                    
                    if(kvp.Value.m_LinkedToStreamedScene)
                    {
                        m_FileWriter.Move(GetAssetBundleTempDiskPosition(kvp.Value.m_Path).Replace(".assetbundle", ".unity3d"), GetAssetBundleDiskPosition(kvp.Value.m_Path).Replace(".assetbundle", ".unity3d"));

                        BundleInfos lStreamedSceneInfos = new BundleInfos(kvp.Value.m_Path.Replace(".assetbundle", ".unity3d"), kvp.Value.m_Version, kvp.Value.m_StreamedSceneSize, kvp.Value.m_SceneMD5, false, 0, string.Empty);
                        if(_bundlesInfo.ContainsKey(kvp.Key + s_StreamedSceneTag))
                        {
                            _bundlesInfo[kvp.Key + s_StreamedSceneTag] = lStreamedSceneInfos;
                        }
                        else
                        {
                            _bundlesInfo.Add(kvp.Key + s_StreamedSceneTag, lStreamedSceneInfos);
                        }
                        _bundlesInfo[kvp.Key + s_StreamedSceneTag].Valid = true;
                    }

                    if (_bundlesInfo.ContainsKey(kvp.Key))
                    {
                        _bundlesInfo[kvp.Key] = kvp.Value;
                    }
                    else
                    {
                        _bundlesInfo.Add(kvp.Key, kvp.Value);
                    }

                    _bundlesInfo[kvp.Key].Valid = true;
                }
            }

            // Removals come after the moves, so a bundle both updated and removed ends up removed.
            RemoveBundles(a_UpdateContent.m_BundlesInfoToRemove);

            // Recorded only once every download of the run has succeeded.
            m_BundleVersion = a_UpdateContent.m_BundleVersionToUpdate;

            // save bundle config
            ProfileManager.InstanceQuick.SaveDataToFile(GetType().Name, false);
        }

        /// <summary>
        /// Rebuilds the RData map from the content lists of all index entries. When two bundles
        /// list the same RData, the first one enumerated keeps it and the clash is logged;
        /// Dictionary enumeration order is not specified, so which bundle wins is not fixed. Then
        /// raises OnBundleLoadEnd without ever yielding.
        /// </summary>
        private IEnumerator PreLoadAllBundle_Internal()
        {
            _resourcesInfos.Clear();

            // Check for duplicated
            foreach (KeyValuePair<string, BundleInfos> assetBundleKvp in _bundlesInfo)
            {
                foreach (BundleData RData in assetBundleKvp.Value.m_BundleData)
                {
                    if (_resourcesInfos.ContainsKey(RData.m_RData))
                    {
                        if (assetBundleKvp.Key != _resourcesInfos[RData.m_RData])
                        {
                            s_Log.Error("A RData exist in two assetbundle : " + RData.m_RData + "\nAsset 1 : " + _resourcesInfos[RData.m_RData] + "\nAsset 2 : " + assetBundleKvp.Key);
                        }
                    }
                    else
                    {
                        _resourcesInfos.Add(RData.m_RData, assetBundleKvp.Key);
                    }
                }
            }
            
            if (s_OnBundleLoadEnd != null)
            {
                s_OnBundleLoadEnd();
            }

            yield break;
        }

        /// <summary>
        /// Public entry that looks up the stored version; logs and returns null for an unknown key.
        /// Each successful call adds a reference that CloseBundle must release.
        /// </summary>
        public WWW OpenBundle(string aBundleKey)
        {
            int version;
            if(_bundlesInfo.ContainsKey(aBundleKey))
            {
                version = _bundlesInfo[aBundleKey].m_Version;
            }else
            {
                s_Log.Error("This Bundle does not exist : " + aBundleKey);
                return null;
            }
            
            return OpenBundle(aBundleKey, version);
        }

        /// <summary>
        /// Returns the existing request with one more reference when the bundle is open; otherwise
        /// opens it only if the entry is Valid. The web player loads from the server's versioned
        /// folder and other platforms from the file in SavedAssets, both through Unity's cache
        /// keyed by a_Version.
        /// </summary>
        private WWW OpenBundle(string aBundleKey, int a_Version)
        {
            if (_openedBundles.ContainsKey(aBundleKey))
            {
                _openedBundles[aBundleKey].m_Request++;
                return _openedBundles[aBundleKey].m_Bundle;
            }
            else
            {
                // The indexer throws KeyNotFoundException for a key missing from the index.
                if (_bundlesInfo[aBundleKey].Valid)
                {
                    WWW lBundle = Application.isWebPlayer ? WWW.LoadFromCacheOrDownload(m_CurrentSettings.m_AssetsBundleRoot + "../V" + a_Version + "/" + _bundlesInfo[aBundleKey].m_Path, a_Version) : WWW.LoadFromCacheOrDownload("file:///" + GetAssetBundleDiskPosition(_bundlesInfo[aBundleKey].m_Path), a_Version);
                    _openedBundles.Add(aBundleKey, new OpenedBundle(lBundle));
                    return _openedBundles[aBundleKey].m_Bundle;
                }
                else
                {
                    s_Log.Error("The Bundle " + aBundleKey + " is not yet made available. Was it downloaded");
                    return null;
                }
            }
        }

        /// <summary>
        /// Releases one reference. At zero or below the count is clamped to 0 and the bundle is
        /// closed and forgotten, unless a timer still holds it, in which case CloseBundleForTime
        /// closes it when the time runs out; unknown keys are ignored.
        /// </summary>
        public void CloseBundle(string aBundleKey)
        {
            if (_openedBundles.ContainsKey(aBundleKey))
            {
                OpenedBundle ob = _openedBundles[aBundleKey];
                if (--ob.m_Request <= 0)
                {
                    _openedBundles[aBundleKey].m_Request = 0;
                    if (!_openedBundlesTimer.ContainsKey(aBundleKey))
                    {
                        _openedBundles[aBundleKey].CloseBundle();
                        _openedBundles.Remove(aBundleKey);
                    }
                }
            }
        }

        /// <summary>
        /// Called when a timer expires: closes only if no reference remains; otherwise the last
        /// CloseBundle does it, since the timer entry is gone by then.
        /// </summary>
        private void TryCloseBundle(string aBundleKey)
        {
            if (_openedBundles[aBundleKey].m_Request <= 0)
            {
                _openedBundles[aBundleKey].CloseBundle();
                _openedBundles.Remove(aBundleKey);
            }
        }

        /// <summary>
        /// Opens with an extra reference and keeps the bundle open for at least aTimeToClose
        /// seconds; a longer timer already set is kept and a shorter one raised, e.g. 4 seconds
        /// left and a request for 10 sets 10.
        /// </summary>
        private WWW OpenBundleForTime(string aBundleKey, float aTimeToClose)
        {
            WWW bundle = OpenBundle(aBundleKey, _bundlesInfo[aBundleKey].m_Version);
            if(bundle != null)
            {
                if (_openedBundlesTimer.ContainsKey(aBundleKey))
                {
                    if (aTimeToClose > _openedBundlesTimer[aBundleKey])
                    {
                        _openedBundlesTimer[aBundleKey] = aTimeToClose;
                    }
                }
                else
                {
                    _openedBundlesTimer.Add(aBundleKey, aTimeToClose);

                    // The sweep runs while any timer exists and ends when none is left, so it is
                    // started only when the map goes from empty to one entry.
                    if (_openedBundlesTimer.Count == 1)
                    {
                        StartCoroutine(CloseBundleForTime());
                    }
                }
            }

            return bundle;
        }

        /// <summary>
        /// Sweeps the timers about every half second, subtracting the real time that passed, and
        /// hands expired keys to TryCloseBundle. WaitForSeconds follows scaled time, so with
        /// Time.timeScale at 0 the sweep waits and the timers stand still.
        /// </summary>
        private IEnumerator CloseBundleForTime()
        {
            while (_openedBundlesTimer.Count > 0)
            {
                float lTime = Time.realtimeSinceStartup;
                yield return new WaitForSeconds(0.5f);
                lTime = Time.realtimeSinceStartup - lTime;

                // Keys are copied because entries are removed during the loop.
                List<string> lBundleKeys = new List<string>(_openedBundlesTimer.Keys);
                foreach(var bundleKey in lBundleKeys)
                {
                    _openedBundlesTimer[bundleKey] -= lTime;

                    if(_openedBundlesTimer[bundleKey] <= 0)
                    {
                        _openedBundlesTimer.Remove(bundleKey);
                        TryCloseBundle(bundleKey);
                    }
                }
            }
        }

        /// <summary>
        /// Static backing delegates for the events above; subscriptions are shared by all instances
        /// and outlive them.
        /// </summary>
        private static Action<AssetBundleError, string, string> s_OnAssetBundleError;
        private static Action                                   s_OnCheckForUpdatesDone;
        private static Action                                   s_OnBundleUpdateBegin;
        private static Action                                   s_OnBundleUpdateEnd;
        private static Action                                   s_OnBundleLoadEnd;

        /// <summary>
        /// Routes an error to OnAssetBundleError subscribers, or to the log when there are none.
        /// </summary>
        internal void LogAssetBundleError(AssetBundleError aErrorType, string a_File, string a_Message)
        {
			if(s_OnAssetBundleError != null)
			{
				s_OnAssetBundleError(aErrorType, a_File, a_Message);
			}else
			{
				s_Log.Error("An Asset bundle failed with error [" + aErrorType + "](" + a_File + ") and message [" + a_Message + "], but nobody is listening for OnAssetBundleError.");
			}
        }

        /// <summary>
        /// Opens the scene file entry, key plus s_StreamedSceneTag, at the main entry's version,
        /// waits for it, loads the bundle and then the scene by the RData name, and finally
        /// releases the reference.
        /// </summary>
        private IEnumerator LoadStreamedLevel(RData a_StreamedName)
        {
            var bundle = OpenBundle(_resourcesInfos[a_StreamedName] + s_StreamedSceneTag, _bundlesInfo[_resourcesInfos[a_StreamedName]].m_Version);
            // A scene file not yet downloaded gives no request; OpenBundle has logged it.
            if (bundle == null)
            {
                yield break;
            }
            yield return bundle;

            if (!(String.IsNullOrEmpty(bundle.error) && bundle.isDone))
            {
                s_Log.Error("LoadStreamedLevel : Unable to load the corresponding streamed scene : " + bundle.error);
                yield break;
            }

            // Reading assetBundle loads the bundle, which lets LoadLevelAsync find the scene by
            // name.
            var lAssetBundle = bundle.assetBundle;
            // The scene name is the RData name, not its AssetBundleName.
            yield return Application.LoadLevelAsync(a_StreamedName.name);
            CloseBundle(_resourcesInfos[a_StreamedName] + s_StreamedSceneTag);
        }

        public bool IsBundleAvailable(params string[] aBundles)
        {
            return IsBundleAvailable(new List<string>(aBundles));
        }

        /// <summary>
        /// True only if every key is present and Valid; an empty list gives true.
        /// </summary>
        public bool IsBundleAvailable(List<string> aBundles)
        {
            foreach (string bundle in aBundles)
            {
                if (!_bundlesInfo.ContainsKey(bundle))
                {
                    return false;
                }

                if (!_bundlesInfo[bundle].Valid)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Starts the check; the coroutine's result is the list of bundles whose files fail their
        /// MD5 check.
        /// </summary>
        public Coroutine<List<BundleInfos>> CheckFileIntegrity()
        {
            List<BundleInfos> lList = new List<BundleInfos>();
            return this.StartCoroutine<List<BundleInfos>>(CheckFileIntegrity_Internal(lList));
        }

        /// <summary>
        /// Downloads the remote config and, outside the web player, compares the disk files of each
        /// included bundle with the remote hashes. Main files are checked only when the local
        /// version equals the remote one, scene files whenever the bundle is scene linked, and a
        /// bundle failing both checks is added twice.
        /// </summary>
        private IEnumerator CheckFileIntegrity_Internal(ICollection<BundleInfos> aList)
        {
            using (WWW config = new WWW(m_CurrentSettings.m_AssetsBundleRoot + m_CurrentSettings.m_AssetsBundleName))
            {
                yield return config;

                if (String.IsNullOrEmpty(config.error) && config.bytes != null)
                {
                    AssetBundleData lData = AssetBundleData.FromBytes(config.bytes);

                    foreach (BundleInfos infos in lData.m_AssetBundleInfos)
                    {
                        string lCurrentbundleKey = infos.GetKeyName();
						bool shouldWeGetThisBundle = ShouldWeGetThisBundle(lCurrentbundleKey);

                        if (shouldWeGetThisBundle)
                        {
                            if (!Application.isWebPlayer)
                            {
                                // A bundle listed remotely but not yet in the local index has no
                                // main file to check.
                                if (_bundlesInfo.ContainsKey(lCurrentbundleKey) && _bundlesInfo[lCurrentbundleKey].m_Version == infos.m_Version)
                                {
                                    if (!string.IsNullOrEmpty(infos.m_MD5))
                                    {
                                        // Built inline the way the base GetAssetBundleDiskPosition
                                        // builds it, so an override of that method does not reach
                                        // this check.
                                        string diskPosition = m_DirectoryOutput + "/" + infos.m_Path.Replace("/", "_");

                                        if (!MD5Hash.CompareHashToFile(infos.m_MD5, diskPosition))
                                        {
                                            aList.Add(infos);
                                        }
                                    }
                                }

                                if (infos.m_LinkedToStreamedScene)
                                {
                                    string lSceneDiskPosition = m_DirectoryOutput + "/" + infos.m_Path.Replace("/", "_").Replace(".assetbundle", ".unity3d");
                                    if (!MD5Hash.CompareHashToFile(infos.m_SceneMD5, lSceneDiskPosition))
                                    {
                                        aList.Add(infos);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The failure is reported and the empty list is still returned.
                    LogAssetBundleError(AssetBundleError.CheckIntegrityFailed, config.url, config.error);
                }
            }

            yield return aList;
        }

        /// <summary>
        /// Numbered from 0 in declaration order; inserting a member shifts every later value for
        /// anyone storing them as numbers.
        /// </summary>
        public enum AssetBundleError
        {
            DownloadFailed = 0,
            ParsingBinaryFailed,
            NotEnoughDiskSpace,
            WritingAssetBundleFailed,
            OpenAssetBundleFailed,
            DeprecatedApplication,
            MD5NotMatching,
            AddingError,
            ConfigurationLoading,
            CheckIntegrityFailed
        }

        /// <summary>
        /// Progress holder for DownloadBundles: Init sets TotalDownload, and each SetProgression
        /// sets CurrentProgress and then invokes Update if set.
        /// </summary>
        public class BundleDownloadProgress
        {
            public int TotalDownload { get; private set; }
            public int CurrentProgress { get; private set; }
            private Action Update;

            public BundleDownloadProgress()
            {
                TotalDownload = 0;
                CurrentProgress = 0;
            }

            /// <summary>
            /// Adds each bundle's size to TotalDownload, the scene size for scene-linked bundles
            /// and the main size for others; a non-empty list adds to the existing total, so a
            /// reused instance accumulates.
            /// </summary>
            internal void Init(ICollection<BundleInfos> aBundleList)
            {
                if (aBundleList == null || aBundleList.Count == 0)
                {
                    TotalDownload = 0;
                    CurrentProgress = 0;
                    return;
                }
                foreach (BundleInfos infos in aBundleList)
                {
                    TotalDownload += infos.m_LinkedToStreamedScene ? infos.m_StreamedSceneSize : infos.m_Size;
                }
                CurrentProgress = 0;
            }

            /// <summary>
            /// Replaces the value rather than adding; callers pass the running total.
            /// </summary>
            internal void SetProgression(int aBytes)
            {
                CurrentProgress = aBytes;

                if (Update != null)
                {
                    Update();
                }
            }
        }

        /// <summary>
        /// Init runs before the coroutine starts, so TotalDownload is ready when this returns.
        /// </summary>
        public Coroutine DownloadBundles(List<BundleInfos> aBundleList, BundleDownloadProgress aProgression)
        {
            aProgression.Init(aBundleList);
            return StartCoroutine(DownloadBundles_Internal(aBundleList, aProgression));
        }

        /// <summary>
        /// Uses a fresh progress object without Init, so its TotalDownload stays 0.
        /// </summary>
        public Coroutine DownloadBundles(List<BundleInfos> aBundleList)
        {
            return StartCoroutine(DownloadBundles_Internal(aBundleList, new BundleDownloadProgress()));
        }

        /// <summary>
        /// Downloads an explicit list, such as the result of CheckFileIntegrity, into temp, reusing
        /// temp files that already hash right and checking each as an asset bundle, then calls
        /// FinalizeUpdate(list) if nothing failed. Unlike the queued run it ignores Valid flags,
        /// takes no download slot and uses WWW instead of the shared completion state.
        /// </summary>
        private IEnumerator DownloadBundles_Internal(List<BundleInfos> aBundleList, BundleDownloadProgress aProgression)
        {
            if (aBundleList == null || aBundleList.Count == 0)
            {
                yield break;
            }

            bool lHasFailures = false;

            foreach (BundleInfos infos in aBundleList)
            {
                string lKeyName = infos.GetKeyName();
                string lTempDiskPosition = GetAssetBundleTempDiskPosition(infos.m_Path);

                WWW lWWW = null;

                // A temp file matching m_MD5 is read back through WWW instead of downloaded.
                if (!Application.isWebPlayer && AllalorTools.IO.File.Exists(lTempDiskPosition) && MD5Hash.CompareHashToFile(infos.m_MD5, lTempDiskPosition))
                {
                    lWWW = new WWW("file:///" + lTempDiskPosition);
                }

                if (lWWW == null)
                {
                    // With no MD5 and no reusable temp file the main file is not fetched; lWWW
                    // stays null and only the scene part below may run.
                    if (!string.IsNullOrEmpty(infos.m_MD5))
                    {
                        var root = m_CurrentSettings.m_AssetsBundleRoot.Substring(0, m_CurrentSettings.m_AssetsBundleRoot.LastIndexOf("/"));
                        root = root.Substring(0, root.LastIndexOf("/"));
                        string lAssetBundleUrl = $"{root}/V{infos.m_Version}/{infos.m_Path}";
                        if (Application.isWebPlayer)
                        {
                            lWWW = WWW.LoadFromCacheOrDownload(lAssetBundleUrl, infos.m_Version);
                        }
                        else
                        {
                            lWWW = new WWW(lAssetBundleUrl);
                        }
                    }
                }

                int lPreviouslyDownloaded = aProgression.CurrentProgress;
                if (lWWW != null)
                {
                    while (!lWWW.isDone && string.IsNullOrEmpty(lWWW.error))
                    {
                        // Progress in bytes is the base plus fraction done times size, e.g. base
                        // 2000, progress 0.5 and size 3000 give 3500.
                        aProgression.SetProgression(Mathf.CeilToInt(lPreviouslyDownloaded + lWWW.progress * infos.m_Size));
                        yield return null;
                    }

                    aProgression.SetProgression(Mathf.CeilToInt(lPreviouslyDownloaded + infos.m_Size));

                    if (!String.IsNullOrEmpty(lWWW.error) || !lWWW.isDone)
                    {
                        LogAssetBundleError(AssetBundleError.DownloadFailed, lWWW.url, lWWW.error);
                        lHasFailures = true;
                    }
                    else
                    {
                        // Reading assetBundle makes Unity load the data; an exception marks it as
                        // not a usable bundle.
                        try
                        {
                            var lAssetBundle = lWWW.assetBundle;
                        }
                        catch (Exception)
                        {
                            LogAssetBundleError(AssetBundleError.DownloadFailed, lWWW.url, lWWW.error);
                            lHasFailures = true;
                        }
                    }

                    if (!lHasFailures)
                    {
                        if (!SaveBundleOnDisk(lWWW, lTempDiskPosition))
                        {
                            s_Log.Warn("Failed : " + lKeyName);
                            lHasFailures = true;
                        }
                        else
                        {
                            // Unload(false) frees the bundle but leaves any objects already loaded
                            // from it.
                            lWWW.assetBundle.Unload(false);
                        }
                    }

                    lWWW.Dispose();
                }

                if (infos.m_LinkedToStreamedScene)
                {
                    lTempDiskPosition = GetAssetBundleTempDiskPosition(infos.m_Path).Replace(".assetbundle", ".unity3d");
                    lWWW = null;

                    if (!Application.isWebPlayer && AllalorTools.IO.File.Exists(lTempDiskPosition))
                    {
                        // Hashes the whole temp scene file in memory and compares it with m_MD5.
                        using (var lOutputStream = AllalorTools.IO.File.OpenRead(lTempDiskPosition))
                        using (var lReader = new BinaryReader(lOutputStream))
                        {
                            string lComputedHash = MD5Hash.GetHash(lReader.ReadBytes((int)lOutputStream.Length));

                            if (lComputedHash == infos.m_MD5)
                            {
                                lWWW = new WWW("file:///" + lTempDiskPosition);
                            }
                        }
                    }

                    if (lWWW == null)
                    {
                        string lAssetBundleUrl = $"{m_CurrentSettings.m_AssetsBundleRoot}../V{infos.m_Version}/{infos.m_Path.Replace(".assetbundle", ".unity3d")}";
                        if (Application.isWebPlayer)
                        {
                            lWWW = WWW.LoadFromCacheOrDownload(lAssetBundleUrl, infos.m_Version);
                        }
                        else
                        {
                            lWWW = new WWW(lAssetBundleUrl);
                        }
                    }

                    lPreviouslyDownloaded = aProgression.CurrentProgress;

                    // Unlike the main loop this one waits on isDone alone; errors are checked
                    // afterwards.
                    while (!lWWW.isDone)
                    {
                        aProgression.SetProgression(Mathf.CeilToInt(lPreviouslyDownloaded + lWWW.progress * infos.m_StreamedSceneSize));
                        yield return null;
                    }

                    aProgression.SetProgression(Mathf.CeilToInt(lPreviouslyDownloaded + infos.m_StreamedSceneSize));


                    if (!String.IsNullOrEmpty(lWWW.error) || !lWWW.isDone)
                    {
                        LogAssetBundleError(AssetBundleError.DownloadFailed, lWWW.url, lWWW.error);
                        lHasFailures = true;
                    }
                    else
                    {
                        // The web player keeps nothing on disk; its cache holds the file.
                        if (!Application.isWebPlayer)
                        {
                            if (!SaveWWWOnDisk(lWWW.bytes, lWWW.url, lTempDiskPosition))
                            {
                                s_Log.Warn("Failed : " + lTempDiskPosition);
                                lHasFailures = true;
                            }
                        }
                    }

                    lWWW.Dispose();
                }

                if (lHasFailures)
                {
                    break;
                }
            }

            // Any failure leaves the index and final files as they were, with temp files kept for
            // reuse.
            if (!lHasFailures)
            {
                FinalizeUpdate(aBundleList);
            }
        }


        /// <summary>
        /// Commits a DownloadBundles run: for each listed bundle, remaps its RData, moves temp
        /// files into place and stores Valid index entries for it and its scene file, then saves.
        /// It takes every entry regardless of Valid and leaves removals and m_BundleVersion alone.
        /// </summary>
        private void FinalizeUpdate(List<BundleInfos> aBundleList)
        {
            foreach (BundleInfos infos in aBundleList)
            {
                string lKeyName = infos.GetKeyName();
                UpdateResourcesInfos(lKeyName, infos);

                if (!string.IsNullOrEmpty(infos.m_MD5))
                {
                    m_FileWriter.Move(GetAssetBundleTempDiskPosition(infos.m_Path), GetAssetBundleDiskPosition(infos.m_Path));
                }

                if (infos.m_LinkedToStreamedScene)
                {
                    m_FileWriter.Move(GetAssetBundleTempDiskPosition(infos.m_Path).Replace(".assetbundle", ".unity3d"), GetAssetBundleDiskPosition(infos.m_Path).Replace(".assetbundle", ".unity3d"));

                    BundleInfos lStreamedSceneInfos = new BundleInfos(infos.m_Path.Replace(".assetbundle", ".unity3d"), infos.m_Version, infos.m_StreamedSceneSize, infos.m_SceneMD5, false, 0, string.Empty);
                    if (_bundlesInfo.ContainsKey(lKeyName + s_StreamedSceneTag))
                    {
                        _bundlesInfo[lKeyName + s_StreamedSceneTag] = lStreamedSceneInfos;
                    }
                    else
                    {
                        _bundlesInfo.Add(lKeyName + s_StreamedSceneTag, lStreamedSceneInfos);
                    }
                    _bundlesInfo[lKeyName + s_StreamedSceneTag].Valid = true;
                }

                if (_bundlesInfo.ContainsKey(lKeyName))
                {
                    _bundlesInfo[lKeyName] = infos;
                }
                else
                {
                    _bundlesInfo.Add(lKeyName, infos);
                }

                _bundlesInfo[lKeyName].Valid = true;
            }

            // save bundle config
            ProfileManager.InstanceQuick.SaveDataToFile(GetType().Name, false);
        }

        /// <summary>
        /// On the web player nothing is written and success is reported.
        /// </summary>
        private bool SaveBundleOnDisk(WWW download, string temporaryPath)
        {
            if (Application.isWebPlayer)
            {
                return true;
            }
            else
            {
                return SaveWWWOnDisk(download.bytes, download.url, temporaryPath);
            }
        }


        /// <summary>
        /// Coroutine of the update run that holds the download slot; null when none runs.
        /// </summary>
        private Coroutine                   _curentDownloadCoroutine    = null;
        /// <summary>
        /// Update runs waiting for the slot, in start order.
        /// </summary>
        private readonly Queue<PendingRoutine> _pendingRoutines             = new Queue<PendingRoutine>();
        
        /// <summary>
        /// When false, CheckForUpdates downloads the config only if the bundle root differs from
        /// m_LastBundleReadPath.
        /// </summary>
        public bool                         m_ForceConfigDownload       = true; // this set LoadConfig infos on every CheckForUpdates

        /// <summary>
        /// Work for one update run: bundles to fetch and their total size, progress in bytes, and
        /// the bundle version and removals to apply on success.
        /// </summary>
        protected class AssetbundleUpdateContent
        {
            public int           m_BundleVersionToUpdate;
            public int           m_DownloadProgress;
            public int           m_UpdateSize;
            public readonly Dictionary<string, BundleInfos> m_BundlesInfoToUpdate = new Dictionary<string, BundleInfos>();
            public List<string>  m_BundlesInfoToRemove    = new List<string>();
        }

        /// <summary>
        /// A struct held in a field and changed in place through it; a local copy would never see
        /// the completion set by the download callbacks.
        /// </summary>
        private struct DownloadCompletedState
        {
            public bool IsCompleted { get; private set; }

            public Exception Error { get; private set; }

            public byte[] Data { get; private set; }

            public void Complete(Exception aError)
            {
                IsCompleted = true;
                Error = aError;
            }

            /// <summary>
            /// Only this overload sets Data, for the config download; Reset leaves Data as it is.
            /// </summary>
            public void Complete(byte[] aBytes, Exception aError)
            {
                Complete(aError);
                this.Data = aBytes;
            }

            public void Reset()
            {
                IsCompleted = false;
                Error = null;
            }
        }

        /// <summary>
        /// Data loader registered with Data: RData mapped to a bundle go through the
        /// ResourcesLoader, all others through Unity's Resources or the build's scenes.
        /// </summary>
        internal class InternalLoader : MonoBehaviour, IDataLoader
        {
            private ResourcesLoader m_ResourcesLoader;

			public void Init(ResourcesLoader aLoader)
			{
				m_ResourcesLoader = aLoader;
			}

            public MonoBehaviour GetInstance()
            {
                return this;
            }

            /// <summary>
            /// Yields the asset as its last value, either the Value of the bundle routine or the
            /// result of Resources.Load.
            /// </summary>
            public IEnumerator LoadResources(RData aData)
            {
                if (m_ResourcesLoader._resourcesInfos.ContainsKey(aData))
                {
                    var routine = this.StartCoroutine<UnityEngine.Object>(m_ResourcesLoader.LoadDataFromBundle(aData));

					yield return routine.coroutine;
					
					yield return routine.Value;
                }
                else
                {
                    yield return Resources.Load(aData.ResourcesName, aData.type);
                }
            }

            /// <summary>
            /// A mapped RData loads its scene from the streamed-scene bundle; any other loads by
            /// name from the build.
            /// </summary>
            public IEnumerator LoadLevel(RData aData)
            {
                if (m_ResourcesLoader._resourcesInfos.ContainsKey(aData))
                {
                    yield return this.StartCoroutineAdvanced(m_ResourcesLoader.LoadStreamedLevel(aData));
                }
                else
                {
                    yield return Application.LoadLevelAsync(aData.name);
                }
            }

            /// <summary>
            /// Synchronous form; for a mapped RData it returns null unless the bundle is already
            /// open and loaded.
            /// </summary>
            public UnityEngine.Object GetResources(RData aData)
            {
                if (m_ResourcesLoader._resourcesInfos.ContainsKey(aData))
                {
                    return m_ResourcesLoader.GetDataFromBundle(aData);
                }

                return Resources.Load(aData.ResourcesName, aData.type);
            }


            /// <summary>
            /// An RData without a bundle mapping counts as available, since it loads from
            /// Resources; a mapped one needs its bundle entry Valid.
            /// </summary>
            public bool IsAvailable(RData aData, out string aErrorMessage)
            {
                bool lContainsKey = m_ResourcesLoader._resourcesInfos.ContainsKey(aData);
                if (!lContainsKey)
                {
                    aErrorMessage = null;
                    return true;
                }

                bool lValid = m_ResourcesLoader._bundlesInfo[m_ResourcesLoader._resourcesInfos[aData]].Valid;
                if (lValid)
                {
                    aErrorMessage = null;
                    return true;
                }
                else
                {
                    aErrorMessage = string.Format("The Data {0} is not yet available, did you check for updates and download the Assetbundle {1} ?", aData, m_ResourcesLoader._resourcesInfos[aData]);
                    return false;
                }
            }
        }

        /// <summary>
        /// Links an update run's ID to its coroutine so UpdateAllBundle_Internal can tell whose
        /// turn it is.
        /// </summary>
        private class PendingRoutine
        {
            public readonly Coroutine m_Routine;
            public readonly int m_RoutineID;

            public PendingRoutine(int hash, Coroutine aRoutine)
            {
                m_RoutineID = hash;
                m_Routine = aRoutine;
            }
        }
    }
}
