/*
 * A named handle, aliased for both asset and scene handles in the bundle service, that loads sync
 * or async.
 */
using UnityEngine;

namespace BelmeZa.CommonInterface.GameAsset
{
	public interface IInternalHandle
	{
        string AssetName { get;	}

        void Destroy();
	
		void LoadSync();
		
		void LoadAsync();		
	}
}
