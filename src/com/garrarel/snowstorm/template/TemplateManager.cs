using allalor.common.patterns;

namespace com.garrarel.snowstorm.template
{
    /// <summary>
    /// Holds the templates that the template loaders read.
    /// </summary>
    public class TemplateManager : Singleton<TemplateManager>
    {
        private readonly TemplateCache m_TemplateCache = new TemplateCache();

        private TemplateManager()
        {
        }

        public TemplateCache TemplateCache
        {
            get { return m_TemplateCache; }
        }
    }
}
