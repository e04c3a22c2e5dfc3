using System;
using System.Collections;
using UnityEngine;

namespace BelmeZa.CommonInterface.GameAsset
{
    /// <summary>
    /// Implements IEnumerator so a coroutine can wait on it.
    /// </summary>
    public interface IGameAsset : IEnumerator
    {
        bool IsLoaded { get; }

        bool IsLoading { get; }
		
		/// <summary>
		/// Returns true if there were an error during loading
		/// </summary>
		/// <value><c>true</c> if has exception; otherwise, <c>false</c>.</value>
        bool HasException
        {
            get;
        }

        Exception Exception
        {
            get;
        }

        /// <summary>
        /// The loaded Unity object.
        /// </summary>
        UnityEngine.Object Asset
        {
            get;
        }
		
		/// <summary>
		/// Releases the reference to the IGameAsset.
		/// </summary>
		void Release();
    }
}
