namespace JALNERO.Core.Utilities.Validation
{
    /// <summary>What the data validators share.</summary>
    public static class ValidatorCommon
    {
        /// <summary>
        /// The editor casts these to its ValidationError.ErrorCodes by number, so each has the
        /// number of the matching editor code.
        /// </summary>
        public enum ErrorCodes
        {
            /// <summary>Validation itself failed (ValidationError.ErrorCodes.Unknown).</summary>
            UnknownError = 7,
            /// <summary>The data breaks a rule (ValidationError.ErrorCodes.FactionDataError).</summary>
            InvalidFormat = 6
        }
    }
}
