/*
 * Stores save sections as Base64 strings in Unity's PlayerPrefs instead of files. On save, each
 * registration with a save callback writes its version number and then its own data into a byte
 * buffer. Each buffer is stored under the key path + manager id, and an index entry under the path
 * wrapped in asterisks lists every such key, so existence checks and deletes can find them. On
 * load, all stored sections are decoded first; then each registration either receives its bytes
 * and version through its load callback or, when no section was found, is reset. Partial saves and
 * loads fall through to the full versions, and the blocking loaders drain the iterator versions
 * and return what they leave in m_LastLoadResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using OptimizedSerialization;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// This class saved the data within PlayerPrefs. 
    /// For this to work the maximum size of the file should be small ( ±1Mb ).
    /// A custom method is recommended instead. 
    /// </summary>
    public class ReadWriteDataWebPlayer : ISaveLoadMethods
    {
        protected InternalLogWrapper m_Log = global::Debug.GetInternalLogger(global::Debug.GenerateLoggerName(typeof(ReadWriteDataWebPlayer), ""));
        /// <summary>
        /// Set by LoadFromFileAsync just before it ends, so the blocking loaders can return it
        /// after draining the iterator; it holds the outcome of the most recent load on this
        /// instance.
        /// </summary>
        private ELoadResult m_LastLoadResult;

        public ReadWriteDataWebPlayer() {}

        public ESaveResult SaveToFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            try
            {
                // Buffers are collected first and written to PlayerPrefs only after every
                // registration has serialized, so an exception in any callback leaves PlayerPrefs
                // untouched for this save. A duplicate manager id makes Add throw, which also ends
                // in the catch below.
                Dictionary<string /*managerId*/, byte[] /*data*/> fileDataDic = new Dictionary<string, byte[]>();
                // Used only in the error message below.
                string name = Path.GetFileNameWithoutExtension(aPath);

                foreach(var reg in aRegsData)
                {
                    if (reg.m_SaveFunction != null)
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                            {
                                // The version always comes first in a section; LoadFromFileAsync
                                // reads it back before calling the load callback.
                                OptzSerializer<int>.Write(binaryWriter, reg.m_Version);	
                                reg.m_SaveFunction(binaryWriter);
                                fileDataDic.Add(reg.m_ManagerId, memoryStream.ToArray());
                            }
                        }
                    }
                    else
                    {
                        // A registration with no save callback is skipped, so any section stored
                        // for it earlier keeps its old value.
                        m_Log.ErrorFormat("[ProfileManager] Save Callback file ({0}) and manager ({1}) is NULL", 
                            name,
                            reg.m_ManagerId);
                    }
                }

                //Save it in the player prefs
                foreach(var kvp in fileDataDic)
                {
                    string saveData = Convert.ToBase64String(kvp.Value);
                    // The path and id are joined with no separator: aPath "Saves/Profile" and
                    // manager id "Inventory" give the key "Saves/ProfileInventory".
                    PlayerPrefs.SetString(aPath + kvp.Key, saveData);
                }

                //Update all index keys within a hash index player prefs collection
                UpdatePlayerPrefsIndex(aPath, fileDataDic);
            }
            catch (Exception e)
            {
                // Any exception, including a failing save callback or a duplicate manager id, is
                // reported as FileNotFound.
                m_Log.ErrorFormat("[ProfileManager] File {0} doesn't exist. Exception : {1}", aPath, e);
                return ESaveResult.FileNotFound;
            }

            return ESaveResult.Success;
        }

        /// <summary>
        /// aManagerId is ignored, and every registration in aRegsData is saved.
        /// </summary>
        public ESaveResult SavePartialToFile(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            //Set it to the special method. In PlayerPrefs saving only the managerId isn't allowed at all
            return SaveToFile(aPath, aRegsData);
        }

        public ELoadResult LoadFromFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            IEnumerator enumerator = LoadFromFileAsync(aPath, aRegsData);
            // The iterator never yields a value, so draining it runs the whole load synchronously.
            while (enumerator.MoveNext()){}

            return m_LastLoadResult;
        }

        public IEnumerator LoadFromFileAsync(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            //Load Each section that the file contains
            Dictionary<string, byte[]> fileDataDic = new Dictionary<string, byte[]>();
            for (int i = 0; i < aRegsData.Count; ++i)
            {
                SaveMethodGlobal.RegistrationInfo reg = aRegsData[i];

                // A missing section is not an error; its registration is reset in the second pass.
                if(PlayerPrefs.HasKey(aPath + reg.m_ManagerId))
                {
                    try
                    {
                        string storedContent = PlayerPrefs.GetString(aPath + reg.m_ManagerId);
                        // A corrupted Base64 string throws here and stops the load before any load
                        // callback has run.
                        byte[] buffer = Convert.FromBase64String(storedContent);
                        fileDataDic.Add(reg.m_ManagerId, buffer); 
                    }
                    catch (Exception e)
                    {
                        m_Log.ErrorFormat("[ProfileManager] Error reading file {0}. Exception : {1}", aPath, e);
                        m_LastLoadResult = ELoadResult.ReadFileError;
                        yield break;
                    }
                }
            }

            // This pass starts only after every stored section has decoded, so callbacks are never
            // applied from a partly read set of sections.
            for (int i = 0; i < aRegsData.Count; ++i)
            {
                SaveMethodGlobal.RegistrationInfo reg = aRegsData[i];

                if(fileDataDic.ContainsKey(reg.m_ManagerId))
                {
                    if(reg.m_LoadFunction != null)
                    {
                        using (MemoryStream memoryStream = new MemoryStream(fileDataDic[reg.m_ManagerId]))
                        {
                            using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                            {
                                try
                                {
                                    int version;
                                    // Reads the version written by SaveToFile, so a section saved
                                    // at version 2 reaches its load callback with version 2 and
                                    // the reader positioned just after it.
                                    OptzSerializer<int>.Read(binaryReader, out version);
                                    reg.m_LoadFunction(binaryReader, version);
                                }
                                catch(Exception e)
                                {
                                    m_Log.ErrorFormat("[ProfileManager] Error reading data file section for '{0}', file : {1}  Exception : {2}", 
                                        reg.m_ManagerId, 
                                        aPath, 
                                        e);

                                    m_LastLoadResult = ELoadResult.ReadFileError;
                                    // Registrations earlier in the list have already been loaded
                                    // or reset when this stops the load; later ones are left
                                    // untouched.
                                    yield break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A section with no load callback is logged, but the load still succeeds.
                        m_Log.ErrorFormat("[ProfileManager] Load Callback file ({0}) and manager ({1}) is NULL", aPath, reg.m_ManagerId);
                    }
                }
                else
                {
                    //Reset the data
                    if(reg.m_ResetFunction != null)
                    {
                        reg.m_ResetFunction();
                    }
                    else
                    {
                        m_Log.ErrorFormat("[ProfileManager] Reset Callback file ({0}) and manager ({1}) is NULL", aPath, reg.m_ManagerId);
                    }
                }
            }

            // Reached even when callbacks were missing; only decode or callback exceptions produce
            // ReadFileError.
            m_LastLoadResult = ELoadResult.Success;
            yield break;
        }

        public ELoadResult LoadPartialFromFile(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            IEnumerator enumerator = LoadPartialFromFileAsync(aPath, aManagerId, aRegsData);
            while (enumerator.MoveNext())
            {
                // LoadPartialFromFileAsync yields the full load iterator as its single value, so
                // it must be drained here for the load to run at all; otherwise m_LastLoadResult
                // would keep the result of an earlier load.
                IEnumerator nested = enumerator.Current as IEnumerator;
                if (nested != null)
                {
                    while (nested.MoveNext()){}
                }
            }

            return m_LastLoadResult;
        }

        public IEnumerator LoadPartialFromFileAsync(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            //Set it to the special method. In PlayerPrefs loading only the managerId isn't allowed at all
            yield return LoadFromFileAsync(aPath, aRegsData);
        }

        public EFileExistsResult FileExists(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            // aRegsData is not used; only the index decides the answer.
            string indexKey = GetIndexKey(aPath);

            //Get the index
            HashSet<string> indexCollection = LoadPlayerPrefsIndex(indexKey);
            // Returns FileExists as soon as any indexed key is still present, so an index whose
            // keys have all been removed counts as not found.
            foreach(var filePath in indexCollection)
            {
                if(PlayerPrefs.HasKey(filePath))
                {
                    //Everything seems right
                    return EFileExistsResult.FileExists;
                }
            }

            return EFileExistsResult.FileNotFound;
        }

        public EDeleteResult DeleteFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            //NOTE : Web Player doesn't have file directories, so we are actually deleting the save data

            EDeleteResult success = EDeleteResult.FileNotFound;
            string indexKey = GetIndexKey(aPath);

            //Get the index
            HashSet<string> indexCollection = LoadPlayerPrefsIndex(indexKey);
            // The index entry alone decides the result: without it nothing is deleted and
            // FileNotFound is returned, even if section keys exist.
            if(!PlayerPrefs.HasKey(indexKey))
            {
                return success;
            }
            else
            {
                PlayerPrefs.DeleteKey(indexKey);
                success = EDeleteResult.Success;
            }

            //Delete all keys
            foreach(var filePath in indexCollection)
            {
                if(PlayerPrefs.HasKey(filePath))
                {
                    // Keys listed in the index but already gone are skipped.
                    PlayerPrefs.DeleteKey(filePath);
                }
            }

            return success;
        }


        private static string GetIndexKey(string aPath)
        {
            // The asterisks keep the index key apart from section keys: "Saves/Profile" becomes
            // "*Saves/Profile*".
            return "*" + aPath + "*";
        }

        private static void UpdatePlayerPrefsIndex(string aPath, Dictionary<string /*ManagerId*/, byte[] /*data*/> aDictionary)
        {
            //Each time we write new data within the player prefs storage,
            //we are also updating the index key for said data to allow easy search.
            string indexKey = GetIndexKey(aPath);

            //Load the index key data
            HashSet<string> indexCollection = LoadPlayerPrefsIndex(indexKey);

            //Insert new savelocations
            foreach(KeyValuePair<string, byte[]> dictElement in aDictionary)
            {
                string fileKey = aPath + dictElement.Key;

                // The set keeps keys from earlier saves, so the index only grows, and adding a key
                // already listed changes nothing.
                indexCollection.Add(fileKey);
            }

            //Resave the index keys
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    OptzSerializer<HashSet<string>, string>.Write(binaryWriter, indexCollection);
                    string base64Collection = Convert.ToBase64String(memoryStream.ToArray());
                    PlayerPrefs.SetString(indexKey, base64Collection); 
                }
            }
        }

        private static HashSet<string> LoadPlayerPrefsIndex(string aIndexKey)
        {
            HashSet<string> indexCollection;

            //Get all previously saved keys
            string base64IndexCollection = PlayerPrefs.GetString(aIndexKey, string.Empty);
            // A missing index key returns the empty default and gives an empty set, so a first
            // save starts a fresh index.
            if(!string.IsNullOrEmpty(base64IndexCollection))
            {
                byte[] bytes = Convert.FromBase64String(base64IndexCollection);
                using (MemoryStream memoryStream = new MemoryStream(bytes))
                { 
                    using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                    {
                        OptzSerializer<HashSet<string>, string>.Read(binaryReader, out indexCollection);
                    }
                }
            }
            else
            {
                //No index availables yet
                indexCollection = new HashSet<string>();
            }

            return indexCollection;
        }
    }
}
