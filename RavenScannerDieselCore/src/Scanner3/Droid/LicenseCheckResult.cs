namespace Scanner3.Droid
{
    /// <summary>
    /// Answer of the store licence check made before the expansion files are downloaded.
    /// </summary>
    public class LicenseCheckResult
    {
        public LicenseCheckerResponse Response { get; set; }

        public LicenseCheckResult(LicenseCheckerResponse Response)
        {
            this.Response = Response;
        }
    }
}
