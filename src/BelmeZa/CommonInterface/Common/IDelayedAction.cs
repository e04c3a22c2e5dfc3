/*
 * Read-only status of a pending action: whether it has finished, whether it failed, and a progress
 * value.
 */
namespace BelmeZa.CommonInterface.Common
{
	public interface IDelayedAction
	{
		bool IsCompleted { get; }
		
		bool ErrorFound { get; }
		
		float ValueProgression { get; }
	}
}
