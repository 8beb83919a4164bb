namespace OnbeEast
{
    /// <summary>
    /// The statuses that the services report to the platform. Each is "status code|detailed
    /// message|status message", every constant with a number of its own; the placeholders in braces
    /// are filled by PopulateStatus.
    /// </summary>
    public static class ErrorFields
    {
        #region Status constants
        public const string SUCCESS = "1000|The request was processed successfully.|Success";
        public const string FAIL = "1001|The card provider refused the request.|Error";
        public const string PROCESS_FAILURE = "1002|{ExternalServiceCallName} failed with error code {ErrorCode}: {ErrorDescription}|Error";
        public const string INVALID_REQUEST = "1003|The request is not a valid order request.|Error";
        public const string ORDER_REQUIRED = "1004|An order with an item, its customizations and a recipient is required.|Error";
        public const string MISSING_REQUIRED_FIELD = "1005|The required field {RequiredFieldName} is missing.|Error";
        public const string INVALID_NUMBER = "1006|The field {Invalid number} is not a number.|Error";
        public const string TIMEOUT = "1007|The call to the card provider timed out.|Error";
        public const string SUBSYTEM_EXCEPTION = "1008|The call to the card provider failed.|Error";
        public const string NOT_IMPLEMENTED = "1009|This operation is not implemented.|Not Implemented";
        #endregion
    }
}
