/*
 * One asset bundle's identity, checksum, hash, URL and size, and whether it is on disk or cached.
 */
namespace BelmeZa.CommonInterface.AssetBundleService
{
	public interface IBundleInfo
	{
		uint Crc { get; set; }
		string Url { get; set; }
		string Hash { get; set; }
		string Name { get; set; }
		long Size { get; set; }
		string FullName { get; set; }
		
		bool IsOnDisk { get; set; }
		bool IsCached { get; set; }
		
		void Destroy();
	}
}
