/*
 * Provides a template for log4net object rendering. The interface entry point checks for null
 * arguments, sends unsupported types to the default renderer as decided by ValidateRenderedType,
 * and only then calls DoRenderObject, catching anything it throws.
 */
using System;
using System.IO;
using JetBrains.Annotations;
using log4net.ObjectRenderer;
using log4net.Util;

namespace BelmeZa
{
    /// <summary>
    /// Base object renderer with strict type checking; objects of an unsupported type
    /// are handed to the default renderer.
    /// </summary>
    public abstract class ObjectRendererSkeleton : IObjectRenderer
    {
        /// <summary>
        /// Called first for every non-null object; returning false sends the object to
        /// RendererMap.DefaultRenderer after a notice line.
        /// </summary>
        protected abstract bool ValidateRenderedType([NotNull] object aObj);
        protected abstract void DoRenderObject([NotNull] RendererMap aRendererMap, [NotNull] object aObj, [NotNull] TextWriter aWriter);

        /// <summary>
        /// Explicit implementation, so this checking path is reached only through IObjectRenderer.
        /// </summary>
        void IObjectRenderer.RenderObject(RendererMap aRendererMap, object aObj, TextWriter aWriter)
        {
            if (aRendererMap == null)
                throw new ArgumentNullException("aRendererMap");
            if (aWriter == null)
                throw new ArgumentNullException("aWriter");

            if (aObj == null)
            {
                // Null objects write log4net's null text instead of reaching the subclass, which
                // is why the abstract methods can take NotNull objects.
                aWriter.Write(SystemInfo.NullText);
                return;
            }

            if (!ValidateRenderedType(aObj))
            {
                aWriter.WriteLine("{0} can't render an object of type {1}. Using default renderer instead:",
                    GetType(), aObj.GetType());
                RendererMap.DefaultRenderer.RenderObject(aRendererMap, aObj, aWriter);
                return;
            }

            try
            {
                DoRenderObject(aRendererMap, aObj, aWriter);
            }
            catch (Exception ex)
            {
                // Errors go to log4net's internal LogLog rather than to the caller; any text
                // written before the throw stays in aWriter.
                LogLog.Error(mDeclaringType,
                    "ObjectRendererSkeleton: Rendering error on object [" + aObj + "].", ex);
            }
        }

        private static readonly Type mDeclaringType = typeof (ObjectRendererSkeleton);
    }

}
