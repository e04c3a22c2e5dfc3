/*
 * Builds the help page list from the template manager's HelpPage templates, keeping enabled pages
 * ordered by their order value, then signals that the data is ready.
 */
using System;
using System.Collections.Generic;
using com.garrarel.conman.tutorial.help;
using BelmeZa;

public class GameOptionsHelpPopupModel : BaseModel
{
	public List<HelpPage> HelpPageList;
    
    protected override void Destroy()
    {
        // nothing to destroy
    }

    public override void Initialize()
    {
        // nothing to initialize
    }

    public override void FetchRequiredData()
    {
        var allHelpPageList = MonoSingleton<TemplateManager>.Instance.GetTemplateList<HelpPage>();
        HelpPageList.AddRange(allHelpPageList.FindAll(x => x.enabled));
        // List.Sort is not stable, so pages with equal order values may appear in any relative
        // order.
        HelpPageList.Sort((x, y) => x.order.CompareTo(y.order));
        OnRequiredDataFetched();
    }
}
