/*
 * Shop kinds as bytes: None at zero, then five sections.
 */
using UnityEngine;


public enum EShop : byte {
	
	None,
	SoftCurrency,
	HardCurrency,
	ConBag,
    SpecialOffer,
    Collectibles
}
