/*
 * Contract for the storage back end that reads, writes, checks and deletes files. Each call gets a
 * fully resolved path plus the registrations attached to that file. Partial variants also receive
 * a manager id alongside the full list.
 */
using System.Collections;
using System.Collections.Generic;

namespace BelmeZa
{
    public interface ISaveLoadMethods
    {
        /// <summary>
        /// Delegate function for save a file
        /// </summary>
        ESaveResult SaveToFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
        ESaveResult SavePartialToFile(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData);

        /// <summary>
        /// Delegate function for load a file
        /// </summary>
        ELoadResult LoadFromFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
        /// <summary>
        /// The async loads return an enumerator for a caller to step through, so no ELoadResult
        /// comes back from them directly.
        /// </summary>
        IEnumerator LoadFromFileAsync(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
        ELoadResult LoadPartialFromFile(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
        IEnumerator LoadPartialFromFileAsync(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
        /// <summary>
        /// Existence checks and deletes take the same registration list as the loads and saves, so
        /// one back end covers all operations on a file.
        /// </summary>
        EFileExistsResult FileExists(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
        EDeleteResult DeleteFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
    }
}
