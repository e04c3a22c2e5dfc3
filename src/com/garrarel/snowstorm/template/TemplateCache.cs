using System;
using System.Collections.Generic;
using System.Linq;
using allalor.common.caching;

namespace com.garrarel.snowstorm.template
{
    /// <summary>
    /// The loaded templates by id, and by their exact type.
    /// </summary>
    public class TemplateCache
    {
        private readonly Cache<Template, string> m_Cache = new Cache<Template, string>(template => template.Id);
        private readonly Cache<Template, string>.SecondaryKey<Type> m_ByExactType;

        public TemplateCache()
        {
            m_ByExactType = m_Cache.AddSecondaryKey(template => template.GetType());
        }

        public Cache<Template, string> Cache
        {
            get { return m_Cache; }
        }

        /// <summary>
        /// The template with this id when it is a T (or derives from T), else null.
        /// </summary>
        public T Get<T>(string aId) where T : Template
        {
            return m_Cache.Get(aId) as T;
        }

        /// <summary>
        /// The templates whose type is exactly T (not its subclasses), in the order they were loaded.
        /// </summary>
        public List<T> GetByType<T>() where T : Template
        {
            return m_ByExactType.Get(typeof(T)).Cast<T>().ToList();
        }
    }
}
