/*
 * An async operation that is both an enumerator and disposable, with start and cancel calls,
 * settable state flags, progress and any caught exception.
 */
using System;

namespace BelmeZa.CommonInterface.AssetBundleService
{
	public interface IAsyncOperation 
		: System.Collections.IEnumerator,
		IDisposable
	{
		Exception Exception {get;}
	
		void Start();   
		void Cancel();

		bool IsRunning { get; set;} 
		bool Complete { get; set; }
	    
		IProgress Progress { get; set ;}

		bool Canceled { get; set; }
	}
}
