/*
 * Resources.Load serves as the asset source, with Application.LoadLevelAsync for scenes, behind
 * the IDataLoader interface; Data creates a hidden BaseLoader when no other loader is registered.
 * The coroutine methods are started on the component returned by GetInstance, and LoadResources
 * yields the loaded object as its value.
 */
#region Using

using System.Collections;
using BelmeZa.Logging;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

namespace BelmeZa
{
    /// <summary>
    /// Used to give RData a loading method for in-editor access to resources.
    /// This class will be instantiated automatically where needed.
    /// </summary>
    internal class BaseLoader : MonoBehaviour , IDataLoader
    {
        #region Members

        private InternalLogWrapper m_Log;

		private InternalLogWrapper Log
		{
			// Created on the first read and then reused, because the null-coalescing assignment
			// only runs while m_Log is still null.
			get { return m_Log ?? (m_Log = global::Debug.GetInternalLogger(global::Debug.GenerateLoggerName(typeof(BaseLoader))));  }
		}

        #endregion

        public MonoBehaviour GetInstance ()
        {
            return this ;
        }

        #region IDataLoader

        public IEnumerator LoadResources ( RData aData )
        {
            Object lR = Resources.Load ( aData.ResourcesName , aData.type ) ;

            // When Resources.Load finds nothing and a lookup delegate has been set on
            // Data.GetObjectInEditor, that delegate is tried as a second source; otherwise the
            // null result is passed on.
            if(lR == null && Data.GetObjectInEditor != null)
            {
                lR = Data.GetObjectInEditor(aData);
            }

            // The object, which may still be null, is the only value this enumerator yields.
            yield return lR;
        }

        public IEnumerator LoadLevel ( RData aData )
        {
            yield return Application.LoadLevelAsync ( aData.name );

        }

        public Object GetResources ( RData aData )
        {
            // Unlike LoadResources, this synchronous path does not fall back to
            // Data.GetObjectInEditor.
            Object lResourcesObject = Resources.Load ( aData.ResourcesName , aData.type ) ;
            return lResourcesObject;
        }

        public bool IsAvailable ( RData aData , out string aErrorMessage )
        {
            // Only checks that the RData passes RData.IsNullOrEmpty, not that an asset exists; the
            // message is built on failure and is null on success.
            bool lRetVal = !RData.IsNullOrEmpty ( aData );
            aErrorMessage = lRetVal ? null : string.Format ( "RData {0} : GUID or name isn't defined." , aData );
			return lRetVal;
        }

        #endregion
    }

}
