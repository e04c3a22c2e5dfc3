namespace Allalor.Game.Data
{
    /// <summary>
    /// A screen size in pixels.
    /// </summary>
    public struct ScreenSize
    {
        public int Width;
        public int Height;

        public ScreenSize(int aWidth, int aHeight)
        {
            Width = aWidth;
            Height = aHeight;
        }

        /// <summary>
        /// Width times height, e.g. 1920×1080 gives 2,073,600.
        /// </summary>
        public float Area
        {
            get { return (float)Width * Height; }
        }
    }
}
