/// <summary>
/// This class adds no fields beyond BoothProperties.
/// </summary>
public class DecorationBoothProperties : BoothProperties
{
}
