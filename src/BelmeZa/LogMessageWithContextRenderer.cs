using System.IO;
using log4net.ObjectRenderer;

namespace BelmeZa {
    /// <summary>
    /// Writes only Message; Context is never written into the rendered text.
    /// </summary>
    public sealed class LogMessageWithContextRenderer : ObjectRendererSkeleton {

        #region Methods
        #region Public Methods

        public LogMessageWithContextRenderer() {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Checks whether the object passed can be rendered by this renderer.
        /// </summary>
        /// <param name="aObj">The object to check.</param>
        /// <returns><c>true</c> when the object is a <see cref="LogMessageWithContext"/>.</returns>
        protected override bool ValidateRenderedType(object aObj) {
            return (aObj is LogMessageWithContext);
        }

        protected override void DoRenderObject(RendererMap aRendererMap, object aObj, TextWriter aWriter) {
            var lLogMsg = (LogMessageWithContext)aObj;
            // Message goes back through the renderer map, so it renders by its own type's
            // registered renderer.
            aRendererMap.FindAndRender(lLogMsg.Message, aWriter);
        }

        #endregion
        #endregion
    }
}
