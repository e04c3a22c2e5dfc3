/*
 * Declares a loader whose coroutines, resource lookup and availability check each take an RData.
 */
namespace BelmeZa
{
	using System;
	using System.Collections;

	using UnityEngine;

	public interface IDataLoader
	{
		MonoBehaviour GetInstance();
		IEnumerator LoadResources( RData aData );
		IEnumerator LoadLevel( RData aData );
		UnityEngine.Object GetResources( RData aData );
		bool IsAvailable( RData aData, out string aErrorMessage );
	}
}
