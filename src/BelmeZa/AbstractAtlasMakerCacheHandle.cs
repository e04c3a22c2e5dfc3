/*
 * Base for cache handles that count the users of a loaded object and expose its load state.
 * Subclasses implement Load as a coroutine, fill CachedObject and the state through the protected
 * setters, and raise LoadComplete through SafeInvokeLoadComplete. IncreaseCount raises the count,
 * Release lowers it, and ShouldUnload reports when it is back to zero.
 */
using System;
using System.Collections;
using BelmeZa.Extension.Dotnet;

namespace BelmeZa
{
	internal abstract class AbstractAtlasMakerCacheHandle<T> : IAtlasMakerCacheHandle<T> where T : class
	{
		protected AbstractAtlasMakerCacheHandle()
		{
			State = AtlasMakerCacheState.Null;
		}

		public event Action LoadComplete;

		public T CachedObject
		{
			get;
			protected set;
		}

		public AtlasMakerCacheState State
		{
			get;
			private set;
		}

		/// <summary>
		/// Read from the cache on each use, so handles follow the controller of the current manager.
		/// </summary>
		protected static ICachePersistencyController CachePersistency
		{
			get { return AtlasMakerCache.CachePersistency; }
		}

		internal ushort m_LoadCount;

		public virtual void IncreaseCount()
		{
			m_LoadCount += 1;
		}

		public virtual void Release()
		{
			m_LoadCount -= 1;
		}

		public abstract IEnumerator Load();

		protected void SafeInvokeLoadComplete()
		{
			LoadComplete.SafeInvokeExt();
		}

		protected void SetState(AtlasMakerCacheState aState)
		{
			State = aState;
		}

		public bool IsLoaded
		{
			get { return State == AtlasMakerCacheState.Loaded; }
		}

		protected virtual bool ShouldUnload()
		{
			// m_LoadCount is unsigned, so this is true only at exactly zero.
			return m_LoadCount <= 0;
		}
	}
}
