using UnityEngine;

namespace BelmeZa
{
    /// <summary>A bundle being opened or open, with the number of callers holding it.</summary>
    public class OpenedBundle
    {
        public readonly WWW m_Bundle;

        /// <summary>Starts at 1: the bundle is made for its first caller.</summary>
        public int m_Request = 1;

        public OpenedBundle(WWW aBundle)
        {
            m_Bundle = aBundle;
        }

        /// <summary>Unloads the bundle (the assets taken from it stay) and releases the request.</summary>
        public void CloseBundle()
        {
            if (m_Bundle.isDone && string.IsNullOrEmpty(m_Bundle.error) && m_Bundle.assetBundle != null)
            {
                m_Bundle.assetBundle.Unload(false);
            }
            m_Bundle.Dispose();
        }
    }
}
