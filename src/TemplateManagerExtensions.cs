/*
 * Gives the scene TemplateManager typed lookups over the template library's shared cache. Most
 * methods ignore the instance passed in and query the library singleton. GetTemplateListByType
 * instead uses the instance's TypesToTemplatesCache, which is built in Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.garrarel.snowstorm.template;
using allalor.common.patterns;

public static class TemplateManagerExtensions {
    public static T GetTemplate<T>(this TemplateManager aInstance, string aId) where T : Template {
        var referentials = Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.TemplateCache.Get<T>(aId);
        return referentials;
    }

    public static List<T> GetTemplateList<T>(this TemplateManager aInstance) where T : Template {
        var referentialList = Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.TemplateCache.GetByType<T>();
        return referentialList;
    }

    /// <summary>
    /// Needs Start to have run. Keys are direct subclasses of Template, so T should be one; for
    /// example, a type B deriving directly from Template returns every template whose chain reaches
    /// B.
    /// </summary>
    public static List<T> GetTemplateListByType<T>(this TemplateManager aInstance) where T : Template {
        var templates = aInstance.TypesToTemplatesCache.Get(typeof(T));
        var castedTemplates = templates.Cast<T>().ToList();
        return castedTemplates;
    }

    /// <summary>
    /// Returns the first entry in the cache's list order, or null when the list is null or empty.
    /// </summary>
    public static T GetFirstTemplate<T>(this TemplateManager aInstance) where T : Template {
        var referentialList = Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.TemplateCache.GetByType<T>();
        if (referentialList != null && referentialList.Count > 0) {
            return referentialList[0];
        }
        return null;
    }

    #region Tools extension methods

    /// <summary>
    /// Calls are compiled out unless PROJECT_EDITOR is defined; when compiled in, this only sets
    /// aTemplate to null.
    /// </summary>
    [System.Diagnostics.Conditional("PROJECT_EDITOR")]
    private static void FindMissingTemplate<T>(Type aType, ref T aTemplate) where T : Template {
        aTemplate = null;
    }

    #endregion
}
