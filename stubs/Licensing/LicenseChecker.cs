// Stand-in for the store licence check (a licence server cannot be reached here): every check answers DontAllow.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;

namespace Android.Vending.Licensing
{
    /// <summary>Receives the answer of a licence check.</summary>
    public interface ILicenseCheckerCallback
    {
        void Allow(PolicyResponse reason);
        void DontAllow(PolicyResponse reason);
        void ApplicationError(CallbackErrorCode errorCode);
    }

    public enum PolicyResponse { Licensed = 256, NotLicensed = 561, Retry = 291 }

    public enum CallbackErrorCode { InvalidPackageName = 1, NonMatchingUid = 2, NotMarketManaged = 3, CheckInProgress = 4 }

    /// <summary>What the store hands with an allowed licence: the expansion files' addresses and sizes. None here.</summary>
    public class ApkExpansionPolicy
    {
        internal readonly List<string> Urls = new List<string>();
        internal readonly List<long> Sizes = new List<long>();

        public int ExpansionUrlCount => Urls.Count;
        public string GetExpansionUrl(int index) => Urls[index];
        public long GetExpansionFileSize(int index) => Sizes[index];
    }

    public class LicenseChecker
    {
        readonly ApkExpansionPolicy policy;

        public LicenseChecker(Context context, ApkExpansionPolicy policy)
        {
            this.policy = policy;
        }

        /// <summary>Answers on a worker thread, as the store service does: always not licensed.</summary>
        public void CheckAccess(ILicenseCheckerCallback callback)
        {
            Task.Run(() => callback.DontAllow(PolicyResponse.NotLicensed));
        }
    }
}
