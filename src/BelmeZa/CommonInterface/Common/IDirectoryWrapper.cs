/*
 * Directory operations behind an interface: an existence check, deletion, a subdirectory listing
 * and the file name taken from a path.
 */
namespace BelmeZa.CommonInterface.Common
{
    public interface IDirectoryWrapper
    {
        bool Exists(string aPath);

        void Delete(string aPath);

        string[] GetDirectories(string aPath);
		string GetFileName(string aPath);
    }
}
