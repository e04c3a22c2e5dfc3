/*
 * A request that also exposes the name of the requested scene.
 */
using BelmeZa.CommonInterface.Common;

namespace BelmeZa.CommonInterface.GameAsset
{
	public interface IGetSceneRequest : IRequest
	{		
		string SceneName { get; }		
	}
}
