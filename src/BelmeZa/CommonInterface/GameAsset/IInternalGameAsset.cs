/*
 * Extends the public game asset with synchronous and asynchronous load calls.
 */
namespace BelmeZa.CommonInterface.GameAsset
{
	public interface IInternalGameAsset : IGameAsset
	{
		void Load();
		void LoadAsync();		
	}
}
