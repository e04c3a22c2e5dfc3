/*
 * Result codes for save, delete and existence-check operations. Success, and FileExists for
 * existence checks, are each their enum's zero value.
 */
namespace BelmeZa
{
    public enum ESaveResult
    {
        Success,
        CurrentUserNotSelected,
        ReadWriteInstanceNull,
        FileNotFound,
        ReadFileError,
        WriteFileError,
        CreateDirectoryError,
        SaveFunctionNull,
        NotEnoughFreeStorageSpace,
		NoRegistrationForFile
    }

    public enum EDeleteResult
    {
        Success,
        CurrentUserNotSelected,
        FileNotFound,
        ReadWriteInstanceNull,
		NoRegistrationForFile
    }

    public enum EFileExistsResult
    {
        /// <summary>
        /// A found file reports FileExists; there is no Success member in this enum.
        /// </summary>
        FileExists,
        CurrentUserNotSelected,
        FileNotFound,
        ReadWriteInstanceNull,
		NoRegistrationForFile
    }
}
