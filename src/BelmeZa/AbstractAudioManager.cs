/*
 * Loads sound-bank prefabs through RData handles, instantiates each one under this manager's
 * transform and keeps the resulting component of type T indexed both by its RData and by category.
 * Every public load overload wraps its input into SoundBankInfo entries and starts
 * LoadSoundBanks_Internal as a coroutine. That coroutine validates, skips duplicates, waits for
 * all loads together, then calls AddSoundBank for each bank before firing the caller's callback.
 * Categories come from m_Categories through Init, and each carries a volume that is pushed to
 * existing banks when it changes and to new banks when they are added. Subclasses supply how T is
 * taken from an instance and how a volume is applied to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BelmeZa;
using UnityEngine;
using BelmeZa.Extension.Unity;
using BelmeZa;

namespace BelmeZa
{
    /// <summary>
    /// Generic over the component type T that a concrete backend reads from each instantiated
    /// sound-bank prefab; a concrete subclass implements GetSoundBankComponent and
    /// SetSoundBankVolume as well as the playback members of AudioManager that are not overridden
    /// here.
    /// </summary>
    public abstract class AbstractAudioManager<T> : AudioManager
        where T : Component
    {
        
#region Variables

        /// <summary>
        /// List of event categories
        /// </summary>
        public List<string> m_Categories = new List<string>()
        {
            CAT_NONE,
        };

        /// <summary>
        /// Enum containing the static list of event
        /// Filled with all the SoundEnumPack in Resources/Sound/
        /// </summary>
        public List<string> m_EnumBank = new List<string>();

        /// <summary>
        /// Registry pairing each RData with its category. GetSoundBankCategory scans it, and
        /// IsSoundBankInfoValid appends any bank it has not seen, so the RData-only overloads can
        /// find the category of a bank that was first loaded by SoundBankInfo or enum.
        /// </summary>
        public List<SoundBankInfo> m_SoundBankInfos  = new List<SoundBankInfo>();

        /// <summary>
        /// Instantiated bank components keyed by the RData they came from; presence of a key here
        /// is exactly what IsSoundBankLoaded tests.
        /// </summary>
        protected Dictionary<RData, T> m_LoadedSoundBanks = new Dictionary<RData, T>();
        /// <summary>
        /// RData handles whose load has started but whose bank has not yet been added; checked so
        /// that a second request made while the first is in flight is skipped.
        /// </summary>
        protected List<RData> m_InLoadingSoundBanks = new List<RData>();

        /// <summary>
        /// Per-category lists of loaded banks, used for volume, pause and stop over a whole
        /// category; keys exist only for names from m_Categories.
        /// </summary>
        protected Dictionary<string, List<T>> m_SoundBanksByCategory = new Dictionary<string, List<T>>();
        /// <summary>
        /// Last volume set for each category, starting at 1; AddSoundBank applies it to every newly
        /// added bank.
        /// </summary>
        protected Dictionary<string, float> m_CategoriesVolume = new Dictionary<string, float>();

        private const string CAT_NONE = "NONE";
        private const string CAT_NOT_FOUND = "NOT_FOUND";

        /// <summary>
        /// Static, so one logger is shared by all instances of the same closed generic type and is
        /// reassigned by each Init.
        /// </summary>
        private static InternalLogWrapper m_Logger = null;

#endregion //Variables

        /// <summary>
        /// The logger is created before InitCategories so that validation and load errors can be
        /// logged; categories must already be in m_Categories at this point.
        /// </summary>
        protected override void Init()
        {
            AbstractAudioManager<T>.m_Logger = Debug.GetInternalLogger(Debug.GenerateLoggerName(typeof(AbstractAudioManager<T>), "AbstractAudioManager"));

            InitCategories();
        }

        /// <summary>
        /// Stops running load coroutines before the collections are set to null, so a pending
        /// LoadSoundBanks_Internal does not resume and touch cleared fields.
        /// </summary>
        protected void OnDestroy() 
        {
            StopAllCoroutines();

            m_Categories = null;
            m_EnumBank = null;
            m_SoundBankInfos = null;
            m_LoadedSoundBanks = null;
            m_SoundBanksByCategory = null;
            m_CategoriesVolume = null;

            base.OnDestroy();
        }

        /// <summary>
        /// Duplicate names in m_Categories are tolerated: the ContainsKey checks add each category
        /// once, and a volume that is already present is kept rather than reset to 1.
        /// </summary>
        private void InitCategories()
        {
            foreach (string cat in m_Categories)
            {
                if (!m_SoundBanksByCategory.ContainsKey(cat))
                {
                    m_SoundBanksByCategory.Add(cat, new List<T>());
                }

                if (!m_CategoriesVolume.ContainsKey(cat))
                {
                    m_CategoriesVolume.Add(cat, 1f);
                }
            }
        }

        /// <summary>
        /// Rejects a bank with an empty RData, one with the NOT_FOUND category, or one whose RData
        /// is already registered under a different category. For example, an RData registered as
        /// MUSIC but passed with category SFX fails, while the same RData passed as MUSIC passes.
        /// An unregistered RData is accepted and appended to m_SoundBankInfos, so this check also
        /// records new banks.
        /// </summary>
        private bool IsSoundBankInfoValid(SoundBankInfo bank)
        {
            if (RData.IsNullOrEmpty(bank.m_RData))
            {
                AbstractAudioManager<T>.m_Logger.ErrorFormat("You're trying to load a sound bank with an invalid RData: {0}.", bank.m_RData);
                return false;
            }
            else if (bank.m_Category == AbstractAudioManager<T>.CAT_NOT_FOUND)
            {
                AbstractAudioManager<T>.m_Logger.ErrorFormat("You're trying to add a sound bank in an invalid category: {0}.", bank.m_Category);
                return false;
            }
            
            string cat = GetSoundBankCategory(bank.m_RData);
            if ((cat != AbstractAudioManager<T>.CAT_NOT_FOUND) && (bank.m_Category != cat))
            {
                AbstractAudioManager<T>.m_Logger.ErrorFormat("You're trying to add a sound bank '{0}' in the wrong category '{1}' it should be '{2}'.", bank.m_RData, bank.m_Category, cat);
                return false;
            }
            else if (cat == AbstractAudioManager<T>.CAT_NOT_FOUND)
            {
                // Registration happens during validation, so the entry stays even if AddSoundBank
                // later refuses the bank.
                m_SoundBankInfos.Add(bank);
            }

            return true;
        }

        /// <summary>
        /// Loads banks for the overloads that pass a wrapper callback. Each valid bank that is
        /// neither loaded nor in flight starts its RData load and is marked in flight. All loads
        /// then run together through MultiRoutine, after which each bank is unmarked and added. The
        /// wrapper is called and then cleared after every bank has been processed.
        /// </summary>
        private IEnumerator LoadSoundBanks_Internal(List<SoundBankInfo> aSoundBankInfos, AbstractLoadCompleteCallbackWrapper aLoadCompleteCallback)
        {
            List<Coroutine> coroutines = new List<Coroutine>();
            List<SoundBankInfo> soundbanksToLoad = new List<SoundBankInfo>();

            foreach (SoundBankInfo info in aSoundBankInfos)
            {
                if (IsSoundBankInfoValid(info))
                {
                    //Check if this sound bank is already loaded, we don't want to load it twice.
                    if (IsSoundBankLoaded(info.m_RData))
                    {
                        AbstractAudioManager<T>.m_Logger.WarnFormat("You're trying to load a sound bank that is already loaded: '{0}'.", info.m_RData);
                        continue;
                    }
                    else if (IsSoundBankInLoadingState(info.m_RData))
                    {
                        AbstractAudioManager<T>.m_Logger.WarnFormat("You're trying to load a sound bank that is already waiting to be loaded: '{0}'.", info.m_RData);
                        continue;
                    }

                    coroutines.Add(info.m_RData.Load());
                    // Marked inside the loop, so an RData that appears twice in the same list is
                    // caught by IsSoundBankInLoadingState and loaded only once.
                    m_InLoadingSoundBanks.Add(info.m_RData);
                    soundbanksToLoad.Add(info);
                }
            }

            yield return MultiRoutine.StartCoroutines(this, coroutines.ToArray());

            foreach (SoundBankInfo bank in soundbanksToLoad)
            {
                // Unmarked before AddSoundBank, so the RData leaves the in-flight list even when
                // AddSoundBank rejects it.
                m_InLoadingSoundBanks.Remove(bank.m_RData);
                // AddSoundBank reads m_RData.target, so the Dispose call below must stay after it.
                AddSoundBank(bank);
                //Release() is handled by LoadableCache

                bank.m_RData.Dispose();
            }

            // The callback fires after the loop however many banks were actually added, including
            // none.
            if (aLoadCompleteCallback != null)
            {
                // Clear drops the stored argument and delegate after this single call.
                aLoadCompleteCallback.CallItBack();
                aLoadCompleteCallback.Clear();
            }
        }

        /// <summary>
        /// Same flow as the overload above, but the plain delegate receives aSoundBankInfos exactly
        /// as passed in, including entries that were invalid or already loaded, so its argument
        /// does not show which banks were added.
        /// </summary>
        private IEnumerator LoadSoundBanks_Internal(List<SoundBankInfo> aSoundBankInfos, Action<List<SoundBankInfo>> aLoadCompleteCallback)
        {
            List<Coroutine> coroutines = new List<Coroutine>();
            List<SoundBankInfo> soundbanksToLoad = new List<SoundBankInfo>();

            foreach (SoundBankInfo info in aSoundBankInfos)
            {
                if (IsSoundBankInfoValid(info))
                {
                    //Check if this sound bank is already loaded, we don't want to load it twice.
                    if (IsSoundBankLoaded(info.m_RData))
                    {
                        AbstractAudioManager<T>.m_Logger.WarnFormat("You're trying to load a sound bank that is already loaded: '{0}'.", info.m_RData);
                        continue;
                    }
                    else if (IsSoundBankInLoadingState(info.m_RData))
                    {
                        AbstractAudioManager<T>.m_Logger.WarnFormat("You're trying to load a sound bank that is already waiting to be loaded: '{0}'.", info.m_RData);
                        continue;
                    }

                    coroutines.Add(info.m_RData.Load());
                    m_InLoadingSoundBanks.Add(info.m_RData);
                    soundbanksToLoad.Add(info);
                }
            }

            yield return MultiRoutine.StartCoroutines(this, coroutines.ToArray());

            foreach (SoundBankInfo bank in soundbanksToLoad)
            {
                m_InLoadingSoundBanks.Remove(bank.m_RData);
                AddSoundBank(bank);
                //Release() is handled by LoadableCache

                bank.m_RData.Dispose();
            }

            if (aLoadCompleteCallback != null)
            {
                aLoadCompleteCallback.Invoke(aSoundBankInfos);
            }
        }

        /// <summary>
        /// Instantiates the loaded prefab, parents it under this manager, takes its T component and
        /// records it in both indexes before applying the current category volume. It returns
        /// without recording anything when the category has no list or the target is null; the
        /// RData is then neither loaded nor in flight, so a later request tries it again.
        /// </summary>
        private void AddSoundBank(SoundBankInfo aBank)
        {
            if (!m_SoundBanksByCategory.ContainsKey(aBank.m_Category))
            {
                AbstractAudioManager<T>.m_Logger.WarnFormat("You're trying to load a sound bank with an unsupported category: '{0}'.", aBank.m_Category);
                return;
            }
            
            if (aBank.m_RData.target == null)
            {
                AbstractAudioManager<T>.m_Logger.ErrorFormat("NullReference :: Error loading sound bank {0}. Target was null.", aBank.m_RData.ToString());
                return;
            }

            // The explicit cast throws if the loaded target is not a GameObject; Instantiate
            // returns the clone that becomes the live bank.
            GameObject gameObject = (GameObject)Instantiate(aBank.m_RData.target);
            gameObject.transform.ChangeParentExt(transform, true);

            T soundBank = GetSoundBankComponent(gameObject);

            // Dictionary.Add throws on a duplicate key; the loaded and in-flight checks in
            // LoadSoundBanks_Internal are what keep one RData from being added twice.
            m_LoadedSoundBanks.Add(aBank.m_RData, soundBank);
            m_SoundBanksByCategory[aBank.m_Category].Add(soundBank);

            // apply category volume events to our sound bank
            SetSoundBankVolume(soundBank, GetCategoryVolume(aBank.m_Category));
        }

        /// <summary>
        /// Finds the live component, removes it from both indexes, destroys its GameObject and then
        /// calls OnSoundBankDestroy. The category list is found through m_SoundBankInfos, so the
        /// bank's registry entry must still be present when it is unloaded. Unloading a bank that
        /// is not loaded only logs at debug level.
        /// </summary>
        private void RemoveSoundBank(RData aSoundBank)
        {
            T sound = GetSoundBank(aSoundBank);

            if (sound == null)
            {
                AbstractAudioManager<T>.m_Logger.DebugFormat("You're trying to unload a sound bank that is not loaded: '{0}'.", aSoundBank);
                return;
            }

            m_LoadedSoundBanks.Remove(aSoundBank);
            m_SoundBanksByCategory[GetSoundBankCategory(aSoundBank)].Remove(sound);

            Destroy(sound.gameObject);

            OnSoundBankDestroy(aSoundBank);
        }

        /// <summary>
        /// Linear scan that returns the category of the first registered entry whose RData compares
        /// equal, or NOT_FOUND when there is none.
        /// </summary>
        private string GetSoundBankCategory(RData aSoundBank)
        {
            foreach (SoundBankInfo bank in m_SoundBankInfos)
            {
                if (bank.m_RData == aSoundBank)
                {
                    return bank.m_Category;
                }
            }

            return AbstractAudioManager<T>.CAT_NOT_FOUND;
        }

        /// <summary>
        /// Returns null when the bank is not loaded, since default(T) for a Component type is null.
        /// </summary>
        protected T GetSoundBank(RData aSoundBank)
        {
            if (IsSoundBankLoaded(aSoundBank))
            {
                return m_LoadedSoundBanks[aSoundBank];
            }

            return default(T);
        }

        /// <summary>
        /// Returns the live list rather than a copy, so a caller that changes it changes the
        /// category index; returns null for a category not set up by InitCategories.
        /// </summary>
        protected List<T> GetSoundBanks(string aCategory)
        {
            if (!m_SoundBanksByCategory.ContainsKey(aCategory))
            {
                return null;
            }

            return m_SoundBanksByCategory[aCategory];
        }

        /// <summary>
        /// Reverse lookup that scans every loaded entry, so its cost grows with the number of
        /// loaded banks; returns null when the component is not loaded.
        /// </summary>
        protected RData GetSoundBankRData(T aSoundBank)
        {
            foreach (var bank in m_LoadedSoundBanks)
            {
                if (bank.Value == aSoundBank)
                {
                    return bank.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Hook for subclasses, called after Destroy has been requested on the bank's GameObject
        /// and its index entries have been removed; Unity carries out the destruction at the end of
        /// the frame.
        /// </summary>
        protected virtual void OnSoundBankDestroy(RData aSoundBank)
        {
        }

        /// <summary>
        /// Lets the generic RDataAndEnum&lt;E&gt; callbacks pass through the non-generic
        /// LoadSoundBanks_Internal; each wrapper stores the caller's original argument and calls
        /// the delegate with it.
        /// </summary>
        public abstract class AbstractLoadCompleteCallbackWrapper
        {
            public abstract void CallItBack();
            public abstract void Clear();
        }

        public class LoadListCompleteCallbackWrapper<E> : AbstractLoadCompleteCallbackWrapper
        {
            public List<RDataAndEnum<E>> m_SoundBanks;
            public Action<List<RDataAndEnum<E>>> OnLoadCompleteCallback;

            public override void CallItBack()
            {
                // Reached only when the wrapper exists, and the load overloads create one only for
                // a non-null delegate.
                OnLoadCompleteCallback(m_SoundBanks);
            }

            public override void Clear()
            {
                m_SoundBanks = null;
                OnLoadCompleteCallback = null;
            }
        }

        public class LoadBankCompleteCallbackWrapper<E> : AbstractLoadCompleteCallbackWrapper
        {
            public RDataAndEnum<E> m_SoundBank;
            public Action<RDataAndEnum<E>> OnLoadCompleteCallback;

            public override void CallItBack()
            {
                OnLoadCompleteCallback(m_SoundBank);
            }

            public override void Clear()
            {
                m_SoundBank = null;
                OnLoadCompleteCallback = null;
            }
        }

#region Sound Bank Management

        public sealed override bool IsSoundBankLoaded(SoundBankInfo aSoundBankInfo)
        {
            return IsSoundBankLoaded(aSoundBankInfo.m_RData);
        }

        /// <summary>
        /// A bank counts as loaded only once AddSoundBank has recorded it, so a bank still in
        /// flight returns false.
        /// </summary>
        public sealed override bool IsSoundBankLoaded(RData aSoundBank)
        {
            return m_LoadedSoundBanks.ContainsKey(aSoundBank);
        }

        public sealed override bool IsSoundBankInLoadingState(RData aSoundBank)
        {
            return m_InLoadingSoundBanks.Contains(aSoundBank);
        }

        public sealed override bool IsSoundBankLoaded<E>(RDataAndEnum<E> aSoundBank)
        {
            return IsSoundBankLoaded(aSoundBank.m_RData);
        }

        /// <summary>
        /// Unloads everything synchronously before the new load starts, so a bank that is in both
        /// sets is destroyed and then loaded again.
        /// </summary>
        public sealed override Coroutine ChangeSoundBanks(List<RData> aBanksToLoad, Action<List<RData>> aLoadCompleteCallback)
        {
            UnloadAllSoundBanks();

            return LoadSoundBanks(aBanksToLoad, aLoadCompleteCallback);
        }

        public sealed override Coroutine ChangeSoundBanks<E>(List<RDataAndEnum<E>> aBanksToLoad, Action<List<RDataAndEnum<E>>> aLoadCompleteCallback)
        {
            UnloadAllSoundBanks();

            return LoadSoundBanks<E>(aBanksToLoad, aLoadCompleteCallback);
        }

        /// <summary>
        /// Looks up each RData's category in m_SoundBankInfos. An RData that was never registered
        /// gets NOT_FOUND and is rejected with an error, so this overload loads only banks that are
        /// already known. The adapter callback turns the infos back into RData values in the same
        /// order as the input list.
        /// </summary>
        public sealed override Coroutine LoadSoundBanks(List<RData> aSoundBanks, Action<List<RData>> aLoadCompleteCallback)
        {
            Action<List<SoundBankInfo>> callback = delegate(List<SoundBankInfo> aSoundBankInfos) 
            {
                List<RData> list = new List<RData>(aSoundBankInfos.Count);
                foreach (SoundBankInfo info in aSoundBankInfos)
                {
                    list.Add(info.m_RData);
                }

                if (aLoadCompleteCallback != null)
                {
                    aLoadCompleteCallback(list);
                }

                return;
            };

            List<SoundBankInfo> banks = new List<SoundBankInfo>(aSoundBanks.Count);
            foreach (RData sndRData in aSoundBanks)
            {
                banks.Add(new SoundBankInfo(sndRData, GetSoundBankCategory(sndRData)));
            }

            return StartCoroutine(LoadSoundBanks_Internal(banks, callback));
        }

        /// <summary>
        /// aSoundBankInfos[0] is the single info built below, so the callback receives aSoundBank
        /// even if the bank was skipped.
        /// </summary>
        public sealed override Coroutine LoadSoundBank(RData aSoundBank, Action<RData> aLoadCompleteCallback)
        {
            Action<List<SoundBankInfo>> callback = delegate(List<SoundBankInfo> aSoundBankInfos) 
            {
                if (aLoadCompleteCallback != null)
                {
                    aLoadCompleteCallback(aSoundBankInfos[0].m_RData);
                }
                
                return;
            };

            List<SoundBankInfo> banks;
            banks = new List<SoundBankInfo>();
            banks.Add(new SoundBankInfo(aSoundBank, GetSoundBankCategory(aSoundBank)));

            return StartCoroutine(LoadSoundBanks_Internal(banks, callback));
        }

        /// <summary>
        /// Passes the caller's list and delegate straight through, so the delegate is later called
        /// with that same list object.
        /// </summary>
        public sealed override Coroutine LoadSoundBanks(List<SoundBankInfo> aSoundBankInfos, Action<List<SoundBankInfo>> aLoadCompleteCallback)
        {
            return StartCoroutine(LoadSoundBanks_Internal(aSoundBankInfos, aLoadCompleteCallback));
        }

        /// <summary>
        /// The adapter hands back the caller's own info object, the only element of the list built
        /// below.
        /// </summary>
        public sealed override Coroutine LoadSoundBank(SoundBankInfo aSoundBankInfo, Action<SoundBankInfo> aLoadCompleteCallback)
        {
            Action<List<SoundBankInfo>> callback = delegate(List<SoundBankInfo> aSoundBankInfos) 
            {
                if (aLoadCompleteCallback != null)
                {
                    aLoadCompleteCallback(aSoundBankInfos[0]);
                }
                
                return;
            };

            List<SoundBankInfo> banks;
            banks = new List<SoundBankInfo>();
            banks.Add(aSoundBankInfo);

            return StartCoroutine(LoadSoundBanks_Internal(banks, callback));
        }

        /// <summary>
        /// The category is the enum value's name from ToString; for example, an enum member Music
        /// gives the category "Music", which must be an entry in m_Categories for AddSoundBank to
        /// accept the bank. No wrapper is created when the callback is null.
        /// </summary>
        public sealed override Coroutine LoadSoundBanks<E>(List<RDataAndEnum<E>> aSoundBanks, Action<List<RDataAndEnum<E>>> aLoadCompleteCallback)
        {
            LoadListCompleteCallbackWrapper<E> loadCallback = null;
            if (aLoadCompleteCallback != null)
            {
                loadCallback = new LoadListCompleteCallbackWrapper<E>()
                {
                    m_SoundBanks = aSoundBanks,
                    OnLoadCompleteCallback = aLoadCompleteCallback,
                };
            }

            List<SoundBankInfo> banks = new List<SoundBankInfo>(aSoundBanks.Count);
            foreach(RDataAndEnum<E> sndEnum in aSoundBanks)
            {
                banks.Add(new SoundBankInfo(sndEnum.m_RData, sndEnum.m_Enum.ToString()));
            }

            return StartCoroutine(LoadSoundBanks_Internal(banks, loadCallback));
        }

        public sealed override Coroutine LoadSoundBank<E>(RDataAndEnum<E> aSoundBank, Action<RDataAndEnum<E>> aLoadCompleteCallback)
        {
            LoadBankCompleteCallbackWrapper<E> loadCallback = null;
            if (aLoadCompleteCallback != null)
            {
                loadCallback = new LoadBankCompleteCallbackWrapper<E>()
                {
                    m_SoundBank = aSoundBank,
                    OnLoadCompleteCallback = aLoadCompleteCallback,
                };
            }

            List<SoundBankInfo> banks;
            banks = new List<SoundBankInfo>();
            banks.Add(new SoundBankInfo(aSoundBank.m_RData, aSoundBank.m_Enum.ToString()));

            return StartCoroutine(LoadSoundBanks_Internal(banks, loadCallback));
        }

        /// <summary>
        /// Each RData goes through RemoveSoundBank, so entries that are not loaded are logged at
        /// debug level and skipped.
        /// </summary>
        public sealed override void UnloadSoundBanks(List<RData> aSoundBanks)
        {
            foreach (RData snd in aSoundBanks)
            {
                UnloadSoundBank(snd);
            }
        }

        public sealed override void UnloadSoundBank(RData aSoundBank)
        {
            RemoveSoundBank(aSoundBank);
        }

        public sealed override void UnloadSoundBanks<E>(List<RDataAndEnum<E>> aSoundBanks)
        {
            foreach (RDataAndEnum<E> snd in aSoundBanks)
            {
                RemoveSoundBank(snd.m_RData);
            }
        }

        public sealed override void UnloadSoundBank<E>(RDataAndEnum<E> aSoundBank)
        {
            RemoveSoundBank(aSoundBank.m_RData);
        }

        /// <summary>
        /// Copies the keys first, because RemoveSoundBank removes entries from m_LoadedSoundBanks
        /// and changing a Dictionary while enumerating it throws.
        /// </summary>
        public sealed override void UnloadAllSoundBanks()
        {
            UnloadSoundBanks(new List<RData>(m_LoadedSoundBanks.Keys));
        }

#endregion // Sound Bank Management
#region Category Management

        /// <summary>
        /// Unknown categories are rejected before anything is stored, so m_CategoriesVolume never
        /// gains keys beyond those from InitCategories. The new volume is stored for future banks
        /// and pushed to every bank currently loaded in the category.
        /// </summary>
        public sealed override void SetCategoryVolume(string aCategory, float aVolume)
        {
            List<T> sounds = GetSoundBanks(aCategory);

            if (sounds == null)
            {
                AbstractAudioManager<T>.m_Logger.ErrorFormat("You're trying to change the volume of an unknown category: '{0}'.", aCategory);
                return;
            }

            m_CategoriesVolume[aCategory] = aVolume;

            foreach (T sound in sounds)
            {
                SetSoundBankVolume(sound, aVolume);
            }
        }

        /// <summary>
        /// Returns 0 for an unknown category; AddSoundBank never takes this path because it checks
        /// the category first.
        /// </summary>
        public sealed override float GetCategoryVolume(string aCategory)
        {
            if (!m_CategoriesVolume.ContainsKey(aCategory))
            {
                AbstractAudioManager<T>.m_Logger.Error("You're trying to change the volume of an unknown category.");
                return 0f;
            }

            return m_CategoriesVolume[aCategory];
        }

        /// <summary>
        /// Each bank's RData is found by reverse lookup, so the loop costs the category's banks
        /// times all loaded banks; components without an RData entry are skipped.
        /// </summary>
        public override void PauseCategory(string aCategory, float aFadeOut = 0.0f)
        {
            List<T> sounds = GetSoundBanks(aCategory);

            if (sounds == null)
            {
                AbstractAudioManager<T>.m_Logger.ErrorFormat("You're trying to pause an unknown category: '{0}'.", aCategory);
                return;
            }

            foreach (T sound in sounds)
            {
                RData rData = GetSoundBankRData(sound);
                if (rData != null)
                {
                    PauseSoundBank(rData, aFadeOut);
                }
            }
        }

        /// <summary>
        /// Mirrors PauseCategory, with the same reverse lookup and the same skipping of components
        /// that have no RData entry.
        /// </summary>
        public override void UnPauseCategory(string aCategory, float aFadeIn = 0.0f)
        {
            List<T> sounds = GetSoundBanks(aCategory);

            if (sounds == null)
            {
                AbstractAudioManager<T>.m_Logger.ErrorFormat("You're trying to unpause an unknown category: '{0}'.", aCategory);
                return;
            }

            foreach (T sound in sounds)
            {
                RData rData = GetSoundBankRData(sound);
                if (rData != null)
                {
                    UnPauseSoundBank(rData, aFadeIn);
                }
            }
        }

        /// <summary>
        /// Forwards a fade-out of -1, which reaches StopSoundBank unchanged.
        /// </summary>
        public override void StopCategory(string aCategory)
        {
            StopCategory(aCategory, -1f);
        }

        /// <summary>
        /// Mirrors PauseCategory, passing aFadeOut through to StopSoundBank for each bank in the
        /// category.
        /// </summary>
        public override void StopCategory(string aCategory, float aFadeOut)
        {
            List<T> sounds = GetSoundBanks(aCategory);

            if (sounds == null)
            {
                AbstractAudioManager<T>.m_Logger.ErrorFormat("You're trying to stop an unknown category: '{0}'.", aCategory);
                return;
            }

            foreach (T sound in sounds)
            {
                RData rData = GetSoundBankRData(sound);
                if (rData != null)
                {
                    StopSoundBank(rData, aFadeOut);
                }
            }
        }

#endregion //Category Management

        /// <summary>
        /// Called on each fresh instance right after instantiation; the component it returns is
        /// what both indexes store.
        /// </summary>
        protected abstract T GetSoundBankComponent(GameObject aGameObject);

        /// <summary>
        /// Called for every bank in a category when that category's volume changes, and once when a
        /// bank is added, with the stored category volume.
        /// </summary>
        protected abstract void SetSoundBankVolume(T aSoundBank, float volume);
    }
}
