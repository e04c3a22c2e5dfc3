using System.Collections.Generic;
using FullSerializer;

/// <summary>
/// Release notes JSON shape: the attributes map the keys content, version and notes to these
/// fields.
/// </summary>
public class ReleaseNotesContent
{
	[fsProperty("content")]
	public readonly List<ReleaseVersion> VersionList;
}

public class ReleaseVersion
{
	[fsProperty("version")]
	public readonly string Version;

	[fsProperty("notes")]
	public readonly List<string> Notes;
}
