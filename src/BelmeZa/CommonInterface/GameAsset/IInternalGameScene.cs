/*
 * Extends the public game scene with an async load call that takes no load mode.
 */
using UnityEngine;

namespace BelmeZa.CommonInterface.GameAsset
{
	public interface IInternalGameScene : IGameScene
	{
		void LoadAsync();        
	}
}
