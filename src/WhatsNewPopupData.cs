/*
 * Popup payload holding a title, news entries whose images the view flattens, and the
 * configuration that supplies the image path and default image.
 */
using System.Collections.Generic;
using BelmeZa;

public class WhatsNewPopupData : AbstractPopupData
{
  public string TitleText;

  public List<com.garrarel.conman.news.whatsnew.WhatsNewEntry> Entries;

  public com.garrarel.conman.news.configuration.NewsConfiguration Configuration;

  public override EScreen GetPopupType()
  {
    return EScreen.PopupWhatsNew;
  }
}
