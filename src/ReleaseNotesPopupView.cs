/*
 * Fills the release notes popup when its model is ready. The JSON text asset referenced by
 * m_ReleaseNotesRData is parsed into ReleaseNotesContent. The title shows the app version, and the
 * body lists the notes of every version in list order. The close button forwards to the
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BelmeZa;
using Snowstorm.Serialization.Json;
using UnityEngine;
using UnityEngine.UI;

public class ReleaseNotesPopupView : BasePopupView
{
	/// <summary>
	/// The title text is a fixed English format and is not looked up through EUiStringId like the
	/// button label.
	/// </summary>
	private const string POPUP_TITLE_STRING_FORMAT = "What's new in {0}!";

	public RData m_ReleaseNotesRData;
	public Text m_TitleLabel;
	public Text m_MessageLabel;

	public ButtonIgloo m_CloseButton;

	protected override void Destroy()
	{
	}

	private ReleaseNotesPopupController Controller
	{
		get { return mController as ReleaseNotesPopupController; }
	}

	public override void OnModelInitialized(BaseModel aModel)
	{
	}

	public override void OnModelReady(BaseModel aModel)
	{
		TextAsset releaseNotesTextAsset = m_ReleaseNotesRData.target as TextAsset;
		ReleaseNotesContent content = Json.FromJson<ReleaseNotesContent>(releaseNotesTextAsset.text);

		m_TitleLabel.text = string.Format(POPUP_TITLE_STRING_FORMAT, MonoSingleton<ApplicationManager>.Instance.AppVersion);
		m_MessageLabel.text = CreateMessageFromReleaseNotes(content);

		m_CloseButton.SetLabelText(EUiStringId.GetString(EUiStringId.General_Button_Okay));
	}

	public override void OnModelUpdated(BaseModel aModel)
	{
	}

	protected override void Localize()
	{
	}

	protected override void OnStart()
	{
	}

	private string CreateMessageFromReleaseNotes(ReleaseNotesContent aReleaseNotesContent)
	{
		StringBuilder messageBuilder = new StringBuilder();

		List<ReleaseVersion> versionList = aReleaseNotesContent.VersionList;
		for (int i = versionList.Count, j = 0; j < i; j++)
		{
			ReleaseVersion version = versionList[j];
			AddReleaseNotesToMessage(version, messageBuilder);
		}

		return messageBuilder.ToString();
	}

	private void AddReleaseNotesToMessage(ReleaseVersion aReleaseVersion, StringBuilder aStringBuilder)
	{
		List<string> noteList = aReleaseVersion.Notes;
		// A version with no notes list is left out entirely, heading included.
		if (noteList == null)
		{
			return;
		}

		// Each version yields a bold heading, one tab-indented dash line per note, and a blank
		// line. For example, version 1.2 with notes A and B gives <b>Version 1.2</b>, then \t- A,
		// then \t- B, then an empty line.
		aStringBuilder.Append("<b>");
		aStringBuilder.Append("Version ");
		aStringBuilder.Append(aReleaseVersion.Version);
		aStringBuilder.AppendLine("</b>");

		for (int i = noteList.Count, j = 0; j < i; j++)
		{
			aStringBuilder.Append("\t- ");
			aStringBuilder.AppendLine(noteList[j]);
		}

		aStringBuilder.AppendLine();
	}

	protected override void RegisterEvents()
	{
		m_CloseButton.onClick.AddListener(Controller.OnCloseButtonClicked);
	}

	protected override void UnregisterEvents()
	{
		m_CloseButton.onClick.RemoveListener(Controller.OnCloseButtonClicked);
	}
}
