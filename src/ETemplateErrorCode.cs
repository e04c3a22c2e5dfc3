/// <summary>
/// Define the different type of error.
/// </summary>
public enum ETemplateErrorCode : byte
{ 
    /// <summary>
    /// Targeted updated is successful.
    /// </summary>
    Success = 0,

    /// <summary>
    /// Unable to get the AssetBundle version from the archives.robox document.
    /// </summary>
    CensusInformationNotFetched,

    /// <summary>
    /// The update is not able to load the census file.
    /// </summary>
    CensusFileNotLoaded,
    
    /// <summary>
    /// Template files have failed to be loaded.
    /// </summary>
    TemplateFilesLoadingFailed,

    /// <summary>
    /// Template files has been loaded but not refresh.
    /// </summary>
    TemplateFilesLoadedFaked,

    /// <summary>
    /// No update require.
    /// </summary>
    NoUpdateRequire,

    /// <summary>
    /// Update has been started.
    /// </summary>
    UpdateStarted,

    /// <summary>
    /// Update is complete.
    /// </summary>
    UpdateComplete,

    /// <summary>
    /// Update has failed.
    /// </summary>
    UpdateFailed,
}
