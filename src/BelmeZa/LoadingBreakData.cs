/*
 * Bundles a screen's RData, an untyped argument object and a callback taking a UIScreen, so the
 * three travel together as one internal record.
 */
using System;




namespace BelmeZa
{
    internal class LoadingBreakData
    {
        #region Datas

        public RData            m_Screen;
        public object           m_Args;
        public Action<UIScreen> m_Callback;

        #endregion

        #region Constructor

        public LoadingBreakData(RData aScreen, object aArgs, Action<UIScreen> aCallback)
        {
            m_Screen    = aScreen;
            m_Args      = aArgs;
            m_Callback  = aCallback;
        }

        #endregion
    }
}
