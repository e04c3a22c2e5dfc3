/*
 * Loads a list of RData assets, instantiates each loaded target through the base launcher's
 * frame-by-frame loader, and finally disposes the assets and removes itself. The preload iterator
 * fills m_Objects. That list is handed by reference to the DelayedLoader, which is created only
 * after the iterator ends, so the loader sees the complete list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa.CommonInterface.Common;
using UnityEngine;

namespace BelmeZa
{
    public class RDataLauncher : AbstractLauncher<RData>
    {
        readonly List<object> m_Objects = new List<object>();

        public RDataLauncher()
        {
        }

        [Obsolete("Use Method Begin().")]
        public void StartLoading()
        {
            Begin();
        }

        protected new void Start()
        {
            base.Start();
            // Begin inside base.Start only creates the iterator, and nothing logs until Update
            // runs, so setting the shared static logger here still comes before its first use.
            MyDebug = new LoggerIgloo(typeof(RDataLauncher).ToString());
        }

        protected new void Destroy()
        {
            base.Destroy();
            m_Objects.Clear();
        }

        protected override IDelayedLoader CreateLoader()
        {
            return new DelayedLoader(m_Objects, InstantiateObject, m_ForceDelayed);
        }

		protected override IEnumerator CreatePreLoad()
        {
            return LoadRdatas(m_List);
        }

        protected override IEnumerator CreatePostLoader()
        {
            return CloseLauncher();
        }

        private IEnumerator LoadRdatas(List<RData> aRDatas)
        {
            if (aRDatas != null && aRDatas.Count > 0)
            {
                // Slots for empty RData entries stay null in this array.
                Coroutine[] coroutines = new Coroutine[aRDatas.Count];
                RData loadingItem;
                for (int i = 0; i < aRDatas.Count; ++i)
                {
                    loadingItem = aRDatas[i];
                    if (!RData.IsNullOrEmpty(loadingItem))
                    {
                        coroutines[i] = aRDatas[i].Load();
                        if (m_ForceDelayed)
                            yield return null;
                    }
                }

                // Update only calls MoveNext on this iterator, so this yield pauses for one frame
                // and the launcher does not wait on the returned value.
                yield return MultiRoutine.StartCoroutines(this, coroutines);
            }

            foreach (var rData in aRDatas)
            {
                m_Objects.Add(rData.target);
            }
        }

        private IEnumerator CloseLauncher()
        {
            foreach (var rData in m_List)
            {
                rData.Dispose();
            }

            // This runs after OnTargetsLaunched has fired; one frame passes before the component
            // removes itself.
            yield return null;

            Destroy(this);
        }

        protected override IDelayedAction[] InstantiateObject(object aPrefab)
        {
            UnityEngine.Object targetPrefab = aPrefab as UnityEngine.Object;
            MyDebug.Log(string.Format("RDataLauncher - instantiating {0}", targetPrefab.name), this);
            var result = base.InstantiateObject(aPrefab);
            MyDebug.Log(string.Format("RDataLauncher - instantiating {0} Complete!", targetPrefab.name), this);
            return result;
        }
    }
}
