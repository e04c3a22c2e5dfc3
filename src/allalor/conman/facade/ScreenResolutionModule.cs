using System;
using Allalor.Game.Data;
using BelmeZa;
using UnityEngine;

namespace allalor.conman.facade
{
    /// <summary>
    /// Keeps the screen size the game started with and reports each later change of the screen
    /// size (e.g. a window resize or rotation) with the previous and the new size.
    /// </summary>
    public class ScreenResolutionModule : MonoSingleton<ScreenResolutionModule>
    {
        public ScreenSize initialScreenSize;

        /// <summary>
        /// Raised with (previous size, current size).
        /// </summary>
        public event Action<ScreenSize, ScreenSize> screenSizeChanged;

        private ScreenSize mCurrentScreenSize;

        protected override void Awake()
        {
            base.Awake();
            initialScreenSize = new ScreenSize(Screen.width, Screen.height);
            mCurrentScreenSize = initialScreenSize;
        }

        void Update()
        {
            ScreenSize lSize = new ScreenSize(Screen.width, Screen.height);
            if (lSize.Width == mCurrentScreenSize.Width && lSize.Height == mCurrentScreenSize.Height)
                return;

            ScreenSize lPrevious = mCurrentScreenSize;
            mCurrentScreenSize = lSize;
            if (screenSizeChanged != null)
                screenSizeChanged(lPrevious, lSize);
        }
    }
}
