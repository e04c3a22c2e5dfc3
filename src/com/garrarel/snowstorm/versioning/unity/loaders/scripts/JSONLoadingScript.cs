using System;
using System.Collections;
using System.Collections.Generic;

using allalor.common.log;

using UnityEngine;

using Snowstorm.IglooUtils.Resources;

namespace com.garrarel.snowstorm.versioning.unity.loaders.scripts
{
	/// <summary>
	/// Behaviour used by the loader to retrieve the manifest and templates.
	/// </summary>
	public class JSONLoadingScript : MonoBehaviour
	{
		private ushort myRetryCount;
		private float myRetryDelay;
		private bool myEnableLocalCaching;

		/// <summary>
		/// Gets the number of times the loading operation is retried if it fails.
		/// </summary>
		/// <value>The retry count.</value>
		public ushort RetryCount
		{
			get { return myRetryCount; }
			internal set { myRetryCount = value; }
		}

		/// <summary>
		/// Gets the delay in seconds between two retries of the loading operation.
		/// </summary>
		/// <value>The retry delay.</value>
		public float RetryDelay
		{
			get { return myRetryDelay; }
			internal set { myRetryDelay = value; }
		}

		/// <summary>
		/// Gets a value determining whether local caching is enabled.
		/// </summary>
		/// <value>If <c>true</c>the downloaded JSON files are stored on the device</value>
		public bool EnableLocalCaching
		{
			get { return myEnableLocalCaching; }
			internal set { myEnableLocalCaching = value; }
		}

		/// <summary>
		/// Tasks queue handled by <see cref="Update"/>. This is used to execute on the main thread stuff that is called from a non-Unity thread.
		/// </summary>
		protected Queue<Action> updateLoopQueue = new Queue<Action>();

		private readonly object myUpdateLoopQueueLock = new object();

		/// <summary>
		/// Queues an action to the update loop. That means that the action will be invoked from a thread internal to Unity.
		/// </summary>
		/// <param name="action">Action to invoke. Cannot be <c>null</c>.</param>
		protected void QueueToUpdateLoop(Action action)
		{
			if (action == null) throw new ArgumentNullException("action");

			lock (myUpdateLoopQueueLock)
			{
				updateLoopQueue.Enqueue(action);
			}
		}

		/// <summary>
		/// Drains every queued action each frame, including ones queued by actions run during this
		/// same pass.
		/// </summary>
		private void Update()
		{
			while (true)
			{
				Action action;
				lock (myUpdateLoopQueueLock)
				{
					if (updateLoopQueue.Count == 0) break;
					action = updateLoopQueue.Dequeue();
				}
				action();
			}
		}

		private void OnDestroy()
		{
			lock (myUpdateLoopQueueLock)
			{
				updateLoopQueue.Clear();
				updateLoopQueue = null;
			}
		}

		/// <summary>
		/// Loading is deferred to the next Update so the resource load runs on Unity's main thread
		/// even when this is called from another thread.
		/// </summary>
		public void LocalLoad(string path, Action<string> completionCallback)
		{
			QueueToUpdateLoop(() => LocalLoad_Impl(path, completionCallback));
		}


		protected virtual void LocalLoad_Impl(string path, Action<string> completionCallback)
		{
			TextAsset res = IglooResourceLoadingWrapper.Load<TextAsset>(path);
			if (res != null)
			{
				completionCallback(res.text);
			}
			else
			{
				completionCallback(null);
			}
		}

		/// <summary>
		/// Method used to perform web loads in the context of a <see cref="JSONLoadingScript"/> behaviour.
		/// Performs <see cref="RetryCount"/> retries before calling <paramref name="completionCallback"/>.
		/// </summary>
		/// <param name="path">The path to load from.</param>
		/// <param name="version">The content version</param>
		/// <param name="completionCallback">The callback called with the final results of the operation.</param>
		public void WebLoad(string path, int version, Action<string> completionCallback)
		{
			// StartCoroutine must also run on the main thread, so starting the coroutine is queued
			// rather than done here.
			QueueToUpdateLoop(() => StartCoroutine(WebLoad_Coroutine(path, version, completionCallback)));
		}

		protected virtual IEnumerator WebLoad_Coroutine(string path, int version, Action<string> completionCallback)
		{
			string localFilePath = path.Substring(path.LastIndexOf("/"));
			// One first attempt plus RetryCount retries; a RetryCount of 2 gives 3 attempts.
			var attemptsCount = 1 + RetryCount;

			for (int i = 1; i <= attemptsCount; ++i)
			{
				// Checked again on every attempt, so a copy cached by another load between retries
				// is picked up.
				bool hitCache = EnableLocalCaching && WwwCache.HasFileCached(localFilePath, version);
				var resolvedUrl = path;

				if (hitCache)
				{
					resolvedUrl = WwwCache.GetCachedUrl(localFilePath, version);
				}

				Log.Debug("Loading template '{0}' (attempt {1} of {2}).", resolvedUrl, i, attemptsCount);

				using (var www = new WWW(Uri.EscapeUriString(resolvedUrl)))
				{
					yield return www;
					var error = www.error;
					if (string.IsNullOrEmpty(error))
					{
						completionCallback(www.text);
						// Only network results are written back; rewriting a cache hit would
						// delete and rewrite the same content.
						if (EnableLocalCaching && !hitCache)
						{
							WwwCache.WriteCache(localFilePath, version, www.bytes);
						}
						// Stops after the first success so the callback is invoked exactly once.
						break;
					}
					else
					{
						Log.Error("Error while loading json at {0} : {1} (attempt {2} of {3}).", resolvedUrl, error, i, attemptsCount);
						// No delay follows the last failed attempt; the callback gets null
						// instead.
						if (i < attemptsCount)
						{
							yield return new WaitForSeconds(RetryDelay);
						}
						else
						{
							// A null result tells the caller that every attempt failed.
							completionCallback(null);
						}
					}
				}
			}
		}
	}
}
