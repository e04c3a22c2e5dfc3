using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>Runs several routines side by side and waits until all of them have finished.</summary>
    public static class MultiRoutine
    {
        /// <summary>
        /// Each item is a running Coroutine, or an IEnumerator that is started on the owner; the returned
        /// coroutine, started on the owner, ends when all of them have ended.
        /// </summary>
        public static Coroutine StartCoroutines(MonoBehaviour aOwner, params object[] aRoutines)
        {
            return aOwner.StartCoroutineAdvanced(WaitAll(Start(aOwner, aRoutines)));
        }

        public static Coroutine StartCoroutines(MonoBehaviour aOwner, IEnumerator aRoutines)
        {
            List<object> lRoutines = new List<object>();
            while (aRoutines.MoveNext()) lRoutines.Add(aRoutines.Current);
            return aOwner.StartCoroutineAdvanced(WaitAll(Start(aOwner, lRoutines)));
        }

        private static List<Coroutine> Start(MonoBehaviour aOwner, IEnumerable<object> aRoutines)
        {
            List<Coroutine> lRunning = new List<Coroutine>();
            foreach (object lRoutine in aRoutines)
            {
                Coroutine lCoroutine = lRoutine as Coroutine ?? (lRoutine is IEnumerator ? aOwner.StartCoroutineAdvanced((IEnumerator)lRoutine) : null);
                if (lCoroutine != null) lRunning.Add(lCoroutine);
            }
            return lRunning;
        }

        private static IEnumerator WaitAll(List<Coroutine> aRunning)
        {
            foreach (Coroutine lCoroutine in aRunning) yield return lCoroutine;
        }
    }

    public static class MonoBehaviourExt
    {
        /// <summary>Starts the routine through CoroutineEx, so an exception inside it is caught and logged.</summary>
        public static Coroutine StartCoroutineAdvanced(this MonoBehaviour aMonoBehaviour, IEnumerator aRoutine)
        {
            return CoroutineEx.Start(aMonoBehaviour, aRoutine);
        }
    }
}
