/*
 * Phone notification icon kinds: None at zero, then five kinds.
 */
using UnityEngine;


public enum EPhoneNotificationIconType {
	
	None,
	Tweet,
    Mission,
    DailyReward,
    FloorObject,
    CollectibleOffice
}
