/*
 * Holds a staff member's runtime identity and converts it to and from StaffMemberData. Init
 * resolves the character record, takes the display name from a localized unique name or from a
 * name pool chosen by staff type, index and gender, and sets a description by type. ToData writes
 * back only the identifying and progress fields.
 */
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

using com.garrarel.conman.character.type;
using BelmeZa.Extension;

public class StaffProperties : MonoBehaviour {
    public EStaffs Type;
    public string Name;
    public string Description;

    public int RemainingTaskCount;
    public int Id;
    public int CharacterReferenceIdentifier;

    public bool IsPermanent;
    public int NameIndex;
    public EGender Gender;
    public string ReferenceString;

    public List<int> EndContractPossibleTweets;
    public List<int> AvailableTaskList;

    public void Init(StaffMemberData aData) {
        // The character looked up by reference id is cast to StaffCharacter.
        StaffCharacter lCharacter = (StaffCharacter)MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier(aData.CharacterReferenceIdentifier);
        CharacterReferenceIdentifier = lCharacter.referenceId;

        Gender = (EGender)lCharacter.gender;
        RemainingTaskCount = aData.RemainingTasks;
        Id = aData.UniqueId;
        IsPermanent = aData.IsPermanent;
        ReferenceString = lCharacter.referenceString;

        // Only characters with no unique-name id use the indexed name pool. Otherwise NameIndex
        // keeps its current value, and ToData saves that value.
        if (lCharacter.uniqueNameLocalizationId == null || string.IsNullOrEmpty(lCharacter.uniqueNameLocalizationId.stringGuid)) {
            NameIndex = aData.NameIndex;

            // Type is not read from aData, so it must be set before Init; any other type leaves
            // Name unchanged.
            switch (Type) {
                case EStaffs.Maintenance: {
                    Name = MonoSingleton<InventoryModule>.Instance.GetMaintenanceStaffNameFromIndex(NameIndex, Gender);
                    break;
                }
                case EStaffs.Promo: {
                    Name = MonoSingleton<InventoryModule>.Instance.GetPromoStaffNameFromIndex(NameIndex, Gender);
                    break;
                }
                case EStaffs.Security: {
                    Name = MonoSingleton<InventoryModule>.Instance.GetSecurityStaffNameFromIndex(NameIndex, Gender);
                    break;
                }
            }
        }
        else {
            Name = MonoSingleton<LocalizationDriver>.Instance.GetString(lCharacter.uniqueNameLocalizationId);
        }

        switch (Type) {
            case EStaffs.Maintenance: {
                Description = EUiStringId.GetString(EUiStringId.Staff_Maintenance_Desc);
                break;
            }
            case EStaffs.Security: {
                Description = EUiStringId.GetString(EUiStringId.Staff_Security_Desc);
                break;
            }
            case EStaffs.Promo: {
                Description = EUiStringId.GetString(EUiStringId.Staff_Promo_Desc);
                break;
            }
        }
    }

    public StaffMemberData ToData() {
        // Name, Description, Gender and Type are not saved, because Init rebuilds them from the
        // character and Type.
        StaffMemberData lData = new StaffMemberData() {
            UniqueId = Id,
            CharacterReferenceIdentifier = CharacterReferenceIdentifier,
            NameIndex = NameIndex,
            RemainingTasks = RemainingTaskCount,
            IsPermanent = IsPermanent
        };

        return lData;
    }
}
