/// <summary>
/// Loads the mapper from ESoundBank to RDataAndSoundCategory through a fixed RData reference on
/// first access and caches it in a static field; a failed cast leaves the field null, so the next
/// access tries again.
/// </summary>
public class ESoundBankMap : BelmeZa.EnumMapper<ESoundBank, RDataAndSoundCategory>
{
    private static ESoundBankMap m_Mapper = null;
    public static ESoundBankMap Value
    {
        get
        {
            if (m_Mapper == null)
            {
                m_Mapper = (new BelmeZa.RData("0dac6bc2ae1f58f4bb44f3272495cf6e")).target as ESoundBankMap;
            }
            return m_Mapper;
        }
    }

    public static RDataAndSoundCategory GetValue(ESoundBank aKey)
    {
        return Value[aKey];
    }
}
