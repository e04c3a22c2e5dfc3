/*
 * Declares three marker attributes for classes that subclasses do not inherit; the manager
 * attribute carries a main-manager flag, and the third is marked obsolete.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class AllalorManager : Attribute {
	public bool m_IsMainManager;
}

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class AllalorManagerLauncher : Attribute {
}

[Obsolete("This attribute is not used anymore and has no replacement.")]
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class IGlooAttribute : Attribute
{
    public IGlooAttribute()
    {
    }
}
