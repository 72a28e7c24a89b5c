namespace JalneTia
{
    /// <summary>
    /// The server's answer for one submitted entity, named by its class and key: the validation
    /// messages and the conflict that stopped it, if any.
    /// </summary>
    public class SubmitChangesResult
    {
        public string EntityClassName { get; set; }

        public object EntityKey { get; set; }

        public List<ValidationResult> ValidationResults { get; set; }

        public EntityConflict EntityConflict { get; set; }

        private bool _isError;

        /// <summary>
        /// True when the server flagged the entity, or sent a conflict or validation messages for it.
        /// </summary>
        public bool IsError
        {
            get { return _isError || EntityConflict != null || (ValidationResults != null && ValidationResults.Count > 0); }
            set { _isError = value; }
        }
    }
}
