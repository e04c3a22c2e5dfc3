namespace allalor.localization.driver.handlers
{
    /// <summary>
    /// The driver calls this when a section is not loaded or holds no entry for the key. Whatever
    /// it returns goes to the caller without the replacement tags being applied.
    /// </summary>
    public abstract class FailedResourceSearchHandler
    {
        protected FailedResourceSearchHandler()
        {
            // Intentionally left empty, abstract class.
        }

        /// <summary>
        /// This method is executed when the driver is unable to find the localized string to return.
        /// </summary>
        /// <param name="sectionName">The name of the section in which the string guid could not be found
        /// (NOTE: this is the section the Driver was looking into, not the full section name in the LocalizationId.)
        /// </param>
        /// <param name="stringGuid">The string guid.</param>
        /// <returns>The string to use as replacement.</returns>
        public abstract string Handle(string sectionName, string stringGuid);

        /// <summary>
        /// This method is executed when the driver is unable to find the localized string to return.
        /// </summary>
        /// <param name="sectionName">The name of the section in which the resource ID could not be found
        /// (NOTE: this is the section the Driver was looking into, not the full section name in the LocalizationId.)
        /// </param>
        /// <param name="resourceId">The resource ID.</param>
        /// <returns>The string to use as replacement.</returns>
        public abstract string Handle(string sectionName, long resourceId);
    }
}
