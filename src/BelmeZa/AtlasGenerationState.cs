namespace BelmeZa
{
    /// <summary>
    /// Describes how the atlas was generated, from up to date through outdated, failed and missing
    /// assets.
    /// </summary>
    public enum AtlasGenerationState
    {
        /// <summary>
        /// Atlas generated using the current sprite images in the current assets
        /// </summary>
        Normal,

        /// <summary>
        /// Atlas generated using older sprite images
        /// </summary>
        Outdated,

        /// <summary>
        /// Atlas generation failed
        /// </summary>
        Failed,

        /// <summary>
        /// Atlas generation requires assets that are missing from the project
        /// </summary>
        MissingContent,

        Invalid
    }
}
