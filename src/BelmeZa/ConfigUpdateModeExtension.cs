/*
 * Tells whether a ConfigUpdateMode value is anything other than its Undefined member.
 */
namespace BelmeZa
{
    public static class ConfigUpdateModeExtension
    {
        public static bool IsDefined(this ConfigUpdateMode vCfgUpdMode)
        {
            return vCfgUpdMode != ConfigUpdateMode.Undefined;
        } // IsDefined()
        
    } // ConfigUpdateModeExtension
} // namespace BelmeZa
