/// <summary>
/// Contains RData access system
/// </summary>
#region Using

using System;
using System.Collections;
using BelmeZa;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

namespace BelmeZa
{

    // IDataLoader is declared in IDataLoader.cs.
    public static class Data
    {
        #region Members

        /// <summary>
        /// The registered loader; while it is null, every public entry point routes to its _Default
        /// variant, which runs on s_TempLoader.
        /// </summary>
        private static IDataLoader s_DataLoader = null ;
        /// <summary>
        /// The fallback BaseLoader, created on demand by CreateDefaultLoader and recreated if the
        /// Unity object behind it has been destroyed.
        /// </summary>
        private static IDataLoader s_TempLoader = null ;

        /// <summary>
        /// Optional lookup consulted by BaseLoader.LoadResources when Resources.Load returns null.
        /// </summary>
        public static Func<RData, Object> GetObjectInEditor; 
        #endregion

        public static void RegisterDataLoader ( IDataLoader aDataLoaderInstance )
        {
            // The first registration wins; later calls are ignored until UnRegisterDataLoader
            // clears the slot.
            if ( s_DataLoader == null )
            {
                s_DataLoader = aDataLoaderInstance ;
            }
            else
            {
                BelmeZa.Logging.Debug.LogWarning( "Data.RegisterDataLoader - A IDataLoader has already been attached to the Data class. Ignoring this new RegisterDataLoader call" );
            }
        }

        public static void UnRegisterDataLoader ( IDataLoader aDataLoaderInstance )
        {
            // Matched by reference, so only the instance that is currently registered can clear
            // the slot.
            if ( s_DataLoader == aDataLoaderInstance )
            {
                s_DataLoader = null ;
            }
            else
            {
                BelmeZa.Logging.Debug.LogWarning ( "Data.UnRegisterDataLoader - You are trying to UnRegister a DataLoader who is not the current DataLoader." );
            }
        }

        public static Object GetResources ( RData aData )
        {

            if ( s_DataLoader == null )
            {
                return GetResources_Default ( aData ) ;
            }

            return s_DataLoader.GetResources ( aData ) ;
        }

        /// <summary>
        /// Load an object in memory.
        /// </summary>
        public static Coroutine LoadResources ( RData aData )
        {
            if ( s_DataLoader == null )
            {
                return LoadResources_Default ( aData ) ;
            }

            // AddToCache returns true only for the first request of an RData, and that caller
            // starts the real load; for example, a second request before the load finishes raises
            // the count to 2 and only waits on IsLoaded.
            if ( RDataDictionary.AddToCache ( aData ) )
            {
                return s_DataLoader.GetInstance ( ).StartCoroutineAdvanced ( LoadResources_Internal ( aData ) ) ;
            }

            return s_DataLoader.GetInstance ( ).StartCoroutineAdvanced ( WaitForRDataLoading ( aData ) ) ;
        }

        /// <summary>
        /// Add RData to CacheDictionnary
        /// </summary>
        /// <example>
        /// Data.AddToCache(new RData(tRData));
        /// </example>
        public static void AddToCache ( RData aData )
        {
            // Raises the reference count like LoadResources but starts no load, so a later
            // LoadResources for the same RData waits instead of loading.
            RDataDictionary.AddToCache ( aData ) ;
        }

        public static bool IsAvailable ( RData aData , out string aErrorMessage )
        {
            return s_DataLoader == null ? IsAvailable_Default ( aData , out aErrorMessage ) : s_DataLoader.IsAvailable ( aData , out aErrorMessage ) ;
        }


        // METHODE d'appel du changement de level. Cette methode fait appel à la fonction qui LoadLevelAsync dans BaseLoader.
        public static Coroutine LoadLevel ( RData aData )
        {
            if ( s_DataLoader == null )
            {
                return LoadLevel_Default ( aData ) ;
            }

            // Scene loads bypass the RDataDictionary cache entirely.
            return s_DataLoader.GetInstance ( ).StartCoroutineAdvanced ( s_DataLoader.LoadLevel ( aData ) ) ;
        }

        #region Private Methods

        #region Wait for Loading

        private static IEnumerator WaitForRDataLoading ( RData aData )
        {
            // Polls once per frame, because yielding null resumes a Unity coroutine on the next
            // frame.
            while ( !aData.IsLoaded )
            {
                yield return null ;
            }
        }

        #endregion

        private static IEnumerator LoadResources_Internal ( RData aData )
        {

            // The loader's enumerator runs in its own coroutine, and its Value is read only after
            // the yield below has waited for that coroutine to finish.
            Coroutine<Object> lCoroutine = s_DataLoader.GetInstance ( ).StartCoroutine<Object> ( s_DataLoader.LoadResources ( aData ) ) ;

            yield return lCoroutine.coroutine ;

            // UpdateCacheInstance stores the object and marks the entry as loaded; it returns None
            // when DisposeCache has already removed the entry, in which case the object is not
            // cached. Neither case takes further action here.
            switch ( RDataDictionary.UpdateCacheInstance( aData , lCoroutine.Value ) )
            {
                case RDataAddResult.None:break;
                case RDataAddResult.Added:break;
            }
        }

		public static Coroutine LoadResources_Default ( RData aData )
        {
            // The default loader is created lazily and shared by every default path, so only one
            // hidden BaseLoader object exists; it is made again if that object was destroyed (the
            // Object cast makes the check see a destroyed object as null).
            s_TempLoader = ( s_TempLoader as Object ) != null ? s_TempLoader : CreateDefaultLoader ( ) ;

            // Uses the same first-caller rule as LoadResources, applied to the fallback loader.
            if ( RDataDictionary.AddToCache ( aData ) )
            {
                return s_TempLoader.GetInstance ( ).StartCoroutineAdvanced ( LoadResources_Internal_Default ( aData ) ) ;
            }

            return s_TempLoader.GetInstance ( ).StartCoroutineAdvanced ( WaitForRDataLoading ( aData ) ) ;
        }

        private static Object GetResources_Default ( RData aData )
        {
            s_TempLoader = ( s_TempLoader as Object ) != null ? s_TempLoader : CreateDefaultLoader ( ) ;

            return s_TempLoader.GetResources ( aData ) ;
        }

        private static bool IsAvailable_Default ( RData aData , out string aErrorMessage )
        {
            s_TempLoader = ( s_TempLoader as Object ) != null ? s_TempLoader : CreateDefaultLoader ( ) ;

            return s_TempLoader.IsAvailable ( aData , out aErrorMessage ) ;
        }

        private static IEnumerator LoadResources_Internal_Default ( RData aData )
        {
            // Mirrors LoadResources_Internal, but runs on s_TempLoader.
            Coroutine<Object> lCoroutine = s_TempLoader.GetInstance ( ).StartCoroutine<Object> ( s_TempLoader.LoadResources ( aData ) ) ;

            yield return lCoroutine.coroutine ;

            switch ( RDataDictionary.UpdateCacheInstance ( aData , lCoroutine.Value ) )
            {
                case RDataAddResult.None:break;
                case RDataAddResult.Added:break;
            }
        }

        private static IDataLoader CreateDefaultLoader ( )
        {
            GameObject lLoaderObj = new GameObject ( "BaseLoader" ) ;
            // DontDestroyOnLoad is only used in play mode; in the editor, the object relies on its
            // hide flags instead.
            if( Application.isPlaying )
                UnityEngine.Object.DontDestroyOnLoad ( lLoaderObj ) ;

            // HideAndDontSave keeps the object out of the hierarchy and out of saved scenes.
            lLoaderObj.hideFlags = HideFlags.HideAndDontSave ;
            var resultLoader = lLoaderObj.AddComponent< BaseLoader>( ) ;
            // Stores the loader itself as well as returning it, so s_TempLoader is set even if the
            // caller ignores the result.
            s_TempLoader = resultLoader ;
            return resultLoader ;
        }

        // METHODE d'appel du changement de level. Cette methode fait appel à la fonction qui LoadLevelAsync dans BaseLoader.
        private static Coroutine LoadLevel_Default ( RData aData )
        {
            // Scene loads on the fallback loader also skip the cache.
            s_TempLoader = ( s_TempLoader as Object ) != null ? s_TempLoader : CreateDefaultLoader ( ) ;

            return s_TempLoader.GetInstance ( ).StartCoroutineAdvanced ( s_TempLoader.LoadLevel ( aData ) ) ;

        }
        #endregion

    }

}
