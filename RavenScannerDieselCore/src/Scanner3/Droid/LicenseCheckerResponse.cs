/*
 * Lists the three possible outcomes of a license check: allow, deny, or application error.
 */
using Android.Content;
using Android.OS;
using Java.Util;
using Scanner3.Droid;

namespace Scanner3.Droid
{
    public enum LicenseCheckerResponse
    {
        Allow,
        DontAllow,
        ApplicationError
    }
}
