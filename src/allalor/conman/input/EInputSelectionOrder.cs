/*
 * Assigns each selectable kind of object a fixed integer, from Untagged at 0 to MovingAsset at 18;
 * the values are explicit, so reordering the members does not change them.
 */
namespace allalor.conman.input
{
    public enum EInputSelectionOrder : int
    {
        Untagged = 0,
        Attendant = 1,
        Booth = 2,
        Facility = 3,
        InteractableBooth = 4,
        Jerry = 5,
        Karen = 6,
        Wray = 7,
        Superfan = 8, 
        Staff = 9,
        AttendantHatParty = 10,

        Alien = 11,
        Critter = 12,
        Doober = 13,
        RewardBubble = 14,
        Troublemaker = 15,
        TopUI = 16,
        Exposed = 17,
        MovingAsset = 18
    }
}
