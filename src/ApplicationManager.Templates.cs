using BelmeZa;

/// <summary>
/// Boot step on the launched modules: the downloaded templates are wiped when the server asks for
/// it after an app update.
/// </summary>
public partial class ApplicationManager
{
    partial void CheckForLocalTemplatesWipe(ref bool aIsChecked)
    {
        aIsChecked = true;
        MonoSingleton<TemplateManager>.Instance.CheckForLocalTemplatesWipe();
    }
}
