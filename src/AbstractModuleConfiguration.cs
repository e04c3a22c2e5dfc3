/*
 * Lets ScriptableObject configurations pull their data from the template system. InjectTemplates
 * is the entry point. The generic form first fills its serialized field with the first cached
 * template of type T, then runs the base step, so InjectData overrides see the fetched Data.
 */
using com.garrarel.snowstorm.template;
using BelmeZa;
using UnityEngine;

public abstract class AbstractModuleConfiguration : ScriptableObject {

    public virtual void InjectTemplates() {
        InjectData();
    }

    protected virtual void InjectData() {}
}

public abstract class AbstractModuleConfiguration<T> : AbstractModuleConfiguration where T : Template {

    [SerializeField]
    private T m_Configuration;
    public T Data {
        get {
            return m_Configuration;
        }
    }

    public override void InjectTemplates() {
        FetchConfigurationTemplate();
        base.InjectTemplates();
    }

    protected virtual void FetchConfigurationTemplate() {
        // Null when no template of type T is cached.
        m_Configuration = MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<T>();
    }
}
