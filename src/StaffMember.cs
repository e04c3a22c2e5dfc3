/*
 * Runtime staff member that converts to and from StaffMemberData. FromData copies the saved fields
 * and looks up the character through DialogModule to fill its id, gender and reference string.
 * ToData writes only the five saved fields, so gender and reference string are rebuilt from the
 * character on each load.
 */
using System.Collections.Generic;
using com.garrarel.conman.character.type;
using BelmeZa;
using UnityEngine;

public class StaffMember : MonoBehaviour
{
    public int Id;
    public int CharacterReferenceIdentifier;
    public int NameIndex;

    public int RemainingTaskCount;
    public bool IsPermanent;
    public string ReferenceString;
    public EGender Gender;
    public List<int> EndContractPossibleTweets;

    public List<int> AvailableTaskList;

    public void FromData(StaffMemberData aMemberData)
    {
        Id = aMemberData.UniqueId;
        NameIndex = aMemberData.NameIndex;
        RemainingTaskCount = aMemberData.RemainingTasks;
        IsPermanent = aMemberData.IsPermanent;

        AbstractCharacter character = MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier(aMemberData.CharacterReferenceIdentifier);
        // Taken from the looked-up character, not copied from the data.
        CharacterReferenceIdentifier = character.referenceId;
        // Gender is converted to a byte first, then cast to EGender.
        Gender = (EGender) (byte)character.gender;
        ReferenceString = character.referenceString;
    }

    public StaffMemberData ToData()
    {
        // EndContractPossibleTweets and AvailableTaskList are not written here.
        StaffMemberData memberData = new StaffMemberData
        {
            UniqueId = Id,
            CharacterReferenceIdentifier = CharacterReferenceIdentifier,
            NameIndex = NameIndex,
            RemainingTasks = RemainingTaskCount,
            IsPermanent = IsPermanent,
        };

        return memberData;
    }
}
