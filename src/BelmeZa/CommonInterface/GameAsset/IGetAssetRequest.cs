/*
 * A request that adds the loaded Unity object to its completion and error state.
 */
using BelmeZa.CommonInterface.Common;
using UnityEngine;

namespace BelmeZa.CommonInterface.GameAsset
{
	public interface IGetAssetRequest : IRequest
	{
		Object Asset { get; }
	}
}
