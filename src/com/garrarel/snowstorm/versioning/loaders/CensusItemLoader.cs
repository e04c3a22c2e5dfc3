using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.versioning.census;

namespace com.garrarel.snowstorm.versioning.loaders
{
    /// <summary>
    /// Loads the files of census items through a JSONLoader, at most Parallelism at a time, and reads
    /// each into a T. Every item is reported once (with null when it could not be loaded or read);
    /// the completion callback follows the last item, unless the loading was cancelled.
    /// </summary>
    public abstract class CensusItemLoader<T> where T : class
    {
        public interface ILoadingState
        {
            int TotalCount { get; }
            int LoadedCount { get; }
            int FailedCount { get; }
            bool IsComplete { get; }
            bool IsCancelled { get; }

            /// <summary>
            /// No further item is started or reported, and the completion callback is not called.
            /// </summary>
            void Cancel();
        }

        private class LoadingState : ILoadingState
        {
            public readonly Queue<CensusItem> Pending;
            public readonly JSONLoader Loader;
            public readonly Action<ILoadingState> OnComplete;
            public readonly Action<CensusItem, T> OnItemLoaded;
            public int Running;

            public LoadingState(IEnumerable<CensusItem> aItems, JSONLoader aLoader, Action<ILoadingState> aOnComplete, Action<CensusItem, T> aOnItemLoaded)
            {
                Pending = new Queue<CensusItem>(aItems);
                TotalCount = Pending.Count;
                Loader = aLoader;
                OnComplete = aOnComplete;
                OnItemLoaded = aOnItemLoaded;
            }

            public int TotalCount { get; private set; }
            public int LoadedCount { get; set; }
            public int FailedCount { get; set; }
            public bool IsComplete { get { return LoadedCount + FailedCount == TotalCount; } }
            public bool IsCancelled { get; private set; }

            public void Cancel()
            {
                IsCancelled = true;
                Pending.Clear();
            }
        }

        private readonly ushort m_Parallelism;

        protected CensusItemLoader(ushort aParallelism)
        {
            m_Parallelism = Math.Max((ushort)1, aParallelism);
        }

        public ushort Parallelism
        {
            get { return m_Parallelism; }
        }

        public ILoadingState Load(IEnumerable<CensusItem> aItems, JSONLoader aLoader, Action<ILoadingState> aOnComplete, Action<CensusItem, T> aOnItemLoaded = null)
        {
            var state = new LoadingState(aItems, aLoader, aOnComplete, aOnItemLoaded);
            if (state.TotalCount == 0)
            {
                if (aOnComplete != null)
                    aOnComplete(state);
                return state;
            }
            StartNext(state);
            return state;
        }

        /// <summary>
        /// Reads the text of an item's file; null when it cannot be read.
        /// </summary>
        protected abstract T Read(CensusItem aItem, string aText);

        private void StartNext(LoadingState aState)
        {
            while (aState.Running < m_Parallelism && aState.Pending.Count > 0)
            {
                CensusItem item = aState.Pending.Dequeue();
                aState.Running++;
                aState.Loader.Load(item.FilePath, item.Version, text => OnItemText(aState, item, text));
            }
        }

        private void OnItemText(LoadingState aState, CensusItem aItem, string aText)
        {
            aState.Running--;
            if (aState.IsCancelled)
                return;

            T value = aText == null ? null : Read(aItem, aText);
            if (value == null)
                aState.FailedCount++;
            else
                aState.LoadedCount++;

            if (aState.OnItemLoaded != null)
                aState.OnItemLoaded(aItem, value);
            if (aState.IsCancelled)
                return;

            if (aState.IsComplete)
            {
                if (aState.OnComplete != null)
                    aState.OnComplete(aState);
            }
            else
            {
                StartNext(aState);
            }
        }
    }
}
