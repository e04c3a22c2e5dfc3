/// <summary>
/// Sound categories as bytes: None at zero, then Music and Sfx.
/// </summary>
public enum ESoundCategory : byte
{        
    None = 0,
    Music,      
    Sfx,        
}
