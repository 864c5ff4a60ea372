/*
 * Checks that the main and patch expansion files are in the app's OBB folder with the expected
 * sizes, and gets their addresses and sizes from the store licence check. GetFiles creates one
 * ApkExpansionPolicy, gives it to both the checker and a private callback, and returns the
 * callback's task. The callback fills the three Result holders from that policy before it
 * completes the task, so callers should read them only after awaiting.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Vending.Licensing;
using Raven.ScannerDiesel;
using Raven.ScannerDiesel.Core;

namespace Scanner3.Droid
{
    /// <summary>
    /// The expansion files (main and patch) live in the OBB folder; the store licence check hands
    /// their addresses and sizes.
    /// </summary>
    public static class ExpansionFileHandler
    {
        /// <summary>
        /// Throws InvalidCastException unless Aplicativo.Instance is an AplicativoAndroid.
        /// </summary>
        private static MainActivity Activity => ((AplicativoAndroid)Aplicativo.Instance).MainActivity;

        /// <summary>
        /// True when both files are in the OBB folder with the sizes in <see cref="ExpansionFileInfo"/>.
        /// </summary>
        public static bool CheckExpansionFiles()
        {
            var obb = Activity.ObbDir.Path;
            var main = new FileInfo(Path.Combine(obb, ExpansionFileInfo.MainExpansionFileName));
            var patch = new FileInfo(Path.Combine(obb, ExpansionFileInfo.PatchExpansionFileName));
            // Exists is tested before each Length because && stops at a missing file, and
            // FileInfo.Length throws for a file that does not exist.
            return main.Exists && main.Length == ExpansionFileInfo.MainExpansionFileSize
                && patch.Exists && patch.Length == ExpansionFileInfo.PatchExpansionFileSize;
        }

        /// <summary>
        /// Asks the store licence check; when allowed, Arquivos and Tamanhos get the files' addresses
        /// and sizes (main first).
        /// </summary>
        public static Task GetFiles(Result<LicenseCheckResult> Licenca, Result<string[]> Arquivos, Result<int[]> Tamanhos)
        {
            var policy = new ApkExpansionPolicy();
            var callback = new Callback(policy, Licenca, Arquivos, Tamanhos);
            new LicenseChecker(Activity, policy).CheckAccess(callback);
            return callback.Task;
        }

        private class Callback : ILicenseCheckerCallback
        {
            private readonly TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            private readonly ApkExpansionPolicy policy;
            private readonly Result<LicenseCheckResult> licenca;
            private readonly Result<string[]> arquivos;
            private readonly Result<int[]> tamanhos;

            public Callback(ApkExpansionPolicy policy, Result<LicenseCheckResult> licenca, Result<string[]> arquivos, Result<int[]> tamanhos)
            {
                this.policy = policy;
                this.licenca = licenca;
                this.arquivos = arquivos;
                this.tamanhos = tamanhos;
            }

            public Task Task => tcs.Task;

            private void Responder(LicenseCheckerResponse response)
            {
                // When ExpansionUrlCount is zero, both arrays come out empty. The range is
                // enumerated once for each array, so the policy is queried again for every index.
                var indices = Enumerable.Range(0, policy.ExpansionUrlCount);
                arquivos.Value = indices.Select(policy.GetExpansionUrl).ToArray();
                tamanhos.Value = indices.Select(i => (int)policy.GetExpansionFileSize(i)).ToArray();
                licenca.Value = new LicenseCheckResult(response);
                // The holders are filled before the task completes. TrySetResult ignores any later
                // answer, so only the first response counts.
                tcs.TrySetResult(true);
            }

            /// <summary>
            /// Each checker callback maps to one LicenseCheckerResponse value. The PolicyResponse
            /// reason and the error code are not kept.
            /// </summary>
            public void Allow(PolicyResponse reason) => Responder(LicenseCheckerResponse.Allow);

            public void DontAllow(PolicyResponse reason) => Responder(LicenseCheckerResponse.DontAllow);

            public void ApplicationError(CallbackErrorCode errorCode) => Responder(LicenseCheckerResponse.ApplicationError);
        }
    }
}
