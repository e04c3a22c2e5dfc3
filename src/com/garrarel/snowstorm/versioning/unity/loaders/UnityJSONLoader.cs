using System;
using System.Text.RegularExpressions;

using allalor.common.log;

using UnityEngine;

namespace com.garrarel.snowstorm.versioning.unity.loaders
{
	using scripts;

	/// <summary>
	/// Base class specialization for RESTful backends using their Unity flavoured implementation.
	/// Retries and downloaded content caching is handled by the <see cref="JSONLoadingScript"/>. Subclasses are should only handle the JSON specifics and tied them in this class.
	/// </summary>
	public class UnityJSONLoader<TLoaderScriptType> : com.garrarel.snowstorm.versioning.loaders.JSONLoader, IDisposable
		where TLoaderScriptType : JSONLoadingScript
	{
		#region Members

		/// <summary>
		/// The loading behavior used to retrieve template content.
		/// </summary>
		protected TLoaderScriptType loadingScript;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="UnityJSONLoader{TLoaderScriptType}"/> class.
		/// </summary>
		/// <param name="basePath">
		/// The base path to the file base on the service are are versioning. For example, http://backend/templates/translations/ or GoogleDocsId/tabs/
		/// </param>
		/// <param name="scriptAttachPoint">
		/// The <see cref="GameObject"/> owning the <see cref="JSONLoadingScript"/> as a component. Cannot be <c>null</c>.
		/// </param>
		/// <param name="retryCount">For retry behavior. If an HTTP call fails, try reloading the same resource <paramref name="retryCount"/> times before falling back to the cache and giving up.</param>
		/// <param name="retryDelay">For retry behavior. Delay before trying to call the backend again in the case of a failure. https://en.wikipedia.org/wiki/Exponential_backoff </param>
		/// <param name="enableLocalCaching">If enabled the responses from the backend are stored on the device in case of temporary Internet unavailability</param>
		public UnityJSONLoader(string basePath, GameObject scriptAttachPoint, ushort retryCount = 0, float retryDelay = 0.25f, bool enableLocalCaching = true)
			: base(basePath)
		{
			// A zero or negative delay is rejected because retries would then fire back to back.
			if (retryDelay <= 0.0f) throw new ArgumentOutOfRangeException("retryDelay", retryDelay, "Should be > 0");

			// Each loader adds its own component, so several loaders on one GameObject keep
			// separate retry and caching settings.
			loadingScript = scriptAttachPoint.AddComponent<TLoaderScriptType>();
			loadingScript.RetryCount = retryCount;
			loadingScript.RetryDelay = retryDelay;
			loadingScript.EnableLocalCaching = enableLocalCaching;
		}

		/// <summary>
		/// Destroys <see cref="loadingScript"/>, aborting any ongoing calls to backends.
		/// </summary>
		public void Dispose()
		{
			if (loadingScript != null)
			{
				// Destroying the component stops its coroutines, so a pending web load may never
				// invoke its callback.
				UnityEngine.Object.Destroy(loadingScript);
				loadingScript = null;
			}
		}

		/// <summary>
		/// Both arguments are checked here, before queueing, so bad input throws on the caller's
		/// side rather than later inside Update.
		/// </summary>
		protected override void LoadImpl(string path, int version, Action<string> completionCallback)
		{
			if (string.IsNullOrEmpty(path)) throw new ArgumentNullException("path");
			if (completionCallback == null) throw new ArgumentNullException("completionCallback");

			// Is local path?
			if (IsLocalPath(path))
			{
				// Strip the extension
				path = Regex.Replace(path, @"\.[a-zA-Z]*$", string.Empty);
				// Use forward slashes as separators
				path = path.Replace('\\', '/');
				// Resources are addressed without extension and with forward slashes, e.g.
				// "data\t.json" becomes "data/t".
				loadingScript.LocalLoad(path, completionCallback);
			}
			else
			{
				// this is a server file so download it
				loadingScript.WebLoad(path, version, completionCallback);
			}
		}
	}
}
