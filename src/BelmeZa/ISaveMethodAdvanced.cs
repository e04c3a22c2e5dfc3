namespace BelmeZa
{
    /// <summary>
    /// Delegate function for save or load a file
    /// </summary>
    public interface ISaveMethodAdvanced
    {
        /// <summary>
        /// Register a file to the current profile
        /// </summary>
        void Register(SaveMethodGlobal.RegistrationInfo aInfoRegistration);

        /// <summary>
        /// Load a file from a aPath, aNameFile and aUserFile
        /// </summary>
        ELoadResult LoadDataFromFile(string aPath, string aNameFile, bool aUserFile);

        /// <summary>
        /// Reset a file from a aPath, aNameFile and aUserFile
        /// </summary>
        void ResetDataFile(string aPath, string aNameFile, bool aUserFile);

        /// <summary>
        /// Save a file from a aPath, aNameFile and aUserFile
        /// </summary>
        ESaveResult SaveDataToFile(string aPath, string aNameFile, bool aUserFile);

        /// <summary>
        /// Unregister a file to the profile manager system
        /// </summary>
        void Unregister(string aPath, string aNameFile, string aManagerId, bool aUserOnly);
    }
}
