namespace allalor.localization.driver.handlers
{
    /// <summary>
    /// This class just returns the string GUID or the resource ID when it cannot find the localized string corresponding 
    /// to the specified string GUID/resource ID.
    /// </summary>
    public class DefaultFailedResourceSearchHandler : FailedResourceSearchHandler
    {
        public DefaultFailedResourceSearchHandler()
        {
            // Intentionally left empty
        }

        /// <summary>
        /// This method just returns the input parameter "stringGuid".
        /// </summary>
        /// <returns>The input parameter "stringGuid".</returns>
        public override string Handle(string sectionName, string stringGuid)
        {
            return stringGuid;
        }

        /// <summary>
        /// This method just returns the input parameter "resourceId".
        /// </summary>
        /// <returns>The input parameter "resourceId".</returns>
        public override string Handle(string sectionName, long resourceId)
        {
            // Invariant culture keeps the id text the same whatever the current culture is, for
            // example 1234567 always becomes "1234567".
            return resourceId.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
