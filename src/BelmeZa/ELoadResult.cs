/*
 * Status codes a load reports; Success is the zero value.
 */
namespace BelmeZa
{
    public enum ELoadResult
    {
        Success,
        CurrentUserNotSelected,
        ReadWriteInstanceNull,
        FileNotFound,
        ReadFileError,
		NoRegistrationForFile
    }
}
