/*
 * Saved form of a staff member under short FullSerializer keys, written by StaffMember.ToData and
 * read by FromData.
 */
using System;
using FullSerializer;

[Serializable]
public class StaffMemberData
{
    [fsProperty("uid")]
    public int UniqueId;
    
    [fsProperty("cid")]
    public int    CharacterReferenceIdentifier;
    
    [fsProperty("ni")]
    public int    NameIndex;
    
    [fsProperty("isp")]
    public bool   IsPermanent;
    
    [fsProperty("tasks")]
    public int    RemainingTasks;
}
