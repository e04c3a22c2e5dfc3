namespace Allalor.ConMan.Tutorial
{
    /// <summary>
    /// What a tutorial camera focus step looks at.
    /// </summary>
    public enum ECameraFocusTargetType
    {
        LastLevelEditorSelectedConventionItem,
        TargetAttendant,
        TargetStaff,
        Karen,
        Jerry,
        Troublemaker
    }
}
