/*
 * A scene that loads synchronously or asynchronously in a given Unity load mode and can be
 * unloaded and released. It is also an enumerator and reports its loading state and any exception.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BelmeZa.CommonInterface.GameAsset
{
    public interface IGameScene : IEnumerator
	{
		bool IsLoaded { get; }
		
		bool IsLoading { get; }
		
		AsyncOperation LoadSceneAsync(LoadSceneMode aLoadMode);
		
		void LoadScene(LoadSceneMode aLoadMode);
		
		void Unload();
		
		/// <summary>
		/// Releases the reference to the IGameAsset.
		/// </summary>
		void Release();				
		
		bool HasException
		{
			get;
		}
		
		Exception Exception
		{
			get;
		}
	}
}
