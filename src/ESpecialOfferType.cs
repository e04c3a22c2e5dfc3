/// <summary>
/// Differentiate the type of special offers available.
/// </summary>
public enum ESpecialOfferType : byte
{ 
    /// <summary>
    /// The default value.
    /// </summary>
    None = 0,

    /// <summary>
    /// The <see cref="SpecialOfferDefinition"/> is for the noob booster.
    /// </summary>
    NoobBooster = 1,

    /// <summary>
    /// Used for special offers that do not have their own special designed handling.
    /// </summary>
    SpecialOffer,
}
