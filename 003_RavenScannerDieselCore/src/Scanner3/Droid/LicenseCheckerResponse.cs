using Android.Content;
using Android.OS;
using Android.Util;
using Java.Security;
using Java.Util;
using Javax.Crypto;
using Javax.Crypto.Spec;
using Scanner3.Droid;

namespace Scanner3.Droid
{
    /// <summary>
    /// ApplicationError is kept apart from DontAllow so a check failure is not treated as a licence
    /// denial.
    /// </summary>
    public enum LicenseCheckerResponse
    {
        Allow,
        DontAllow,
        ApplicationError
    }
}
