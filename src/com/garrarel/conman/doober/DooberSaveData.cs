namespace com.garrarel.conman.doober
{
    using System;
    using FullSerializer;

    /// <summary>
    /// Save record for one doober; the short fsProperty keys are the stored names, so renaming them
    /// breaks existing saves.
    /// </summary>
    [Serializable]
    public class DooberSaveData
    {
        #region Public Fields
        
        /// <summary>
        ///     The doober type
        /// </summary>
        [fsProperty("t")]
        public int Type;

        /// <summary>
        ///     The quantity
        /// </summary>
        [fsProperty("q")]
        public int Quantity;

        /// <summary>
        ///     When the type is DooberManager.SpecificType we use it to identify
        ///     the doober
        /// </summary>
        [fsProperty("sid")]
        public int SpecificId;

        /// <summary>
        /// World position is stored as whole numbers on the X and Z axes only.
        /// </summary>
        [fsProperty("x")]
        public int WorldX;
        [fsProperty("z")]
        public int WorldZ;

        #endregion
    }
}
