namespace BelmeZa
{
    /// <summary>
    /// Tags an enum value with the name of a ScreenManager layer; the name is resolved only at
    /// lookup time.
    /// </summary>
    public class EScreenLayerAttribute : System.Attribute
    {
        /// <summary>
        /// name of the layer associated to the enum
        /// </summary>
        public string m_Layer;
        
        /// <summary>
        /// Associate an enum to a ScreenManager Layer
        /// </summary>
        /// <param name="aLayerName"> name of the layer </param>
        public EScreenLayerAttribute(string aLayerName)
        {
            m_Layer = aLayerName;
        }
    }
}
