using System;
using allalor.common.log;
using allalor.common.patterns;
using allalor.common.typeregistry;
using com.garrarel.snowstorm.versioning.census;
using com.garrarel.snowstorm.versioning.loaders;
using FullSerializer;

namespace com.garrarel.snowstorm.template.loaders
{
    /// <summary>
    /// Loads template files: each census item names the template class (CName) its JSON is read
    /// as; the template gets the item's id and replaces the one with that id in the TemplateCache.
    /// </summary>
    public class TemplateLoader : CensusItemLoader<Template>
    {
        private readonly bool m_RaiseErrors;
        private readonly fsSerializer m_Serializer = new fsSerializer();

        /// <param name="aParallelism">How many files load at the same time.</param>
        /// <param name="aRaiseErrors">When true, a file that cannot be read throws; when false it is
        /// reported to the item callback as a null template.</param>
        public TemplateLoader(ushort aParallelism, bool aRaiseErrors)
            : base(aParallelism)
        {
            m_RaiseErrors = aRaiseErrors;
        }

        protected override Template Read(CensusItem aItem, string aText)
        {
            Type type = TypeRegistry.GetTypeFromClassName(aItem.CName);
            if (type == null || !typeof(Template).IsAssignableFrom(type))
                return Fail(aItem, "no template class is named " + aItem.CName);

            fsData data;
            fsResult result = fsJsonParser.Parse(aText, out data);
            object template = null;
            if (result.Succeeded)
                result += m_Serializer.TryDeserialize(data, type, ref template);
            if (result.Failed || template == null)
                return Fail(aItem, result.FormattedMessages);

            var loaded = (Template)template;
            loaded.Id = aItem.Id;
            Singleton<TemplateManager>.Instance.TemplateCache.Cache.Put(loaded);
            return loaded;
        }

        private Template Fail(CensusItem aItem, string aReason)
        {
            if (m_RaiseErrors)
                throw new InvalidOperationException("Template " + aItem + " could not be read: " + aReason);
            Log.Error("Template {0} could not be read: {1}", aItem, aReason);
            return null;
        }
    }
}
