/*
 * Tests the static License class against the machine's licence store. Its first line is a time
 * stamp in round-trip ("o") format, and an optional second line is a base64 licence protected with
 * LocalMachine scope. Each test instance saves the file when it is constructed and restores it, or
 * deletes it, in Dispose. The tests rely on License reading the file again when its last-write
 * time changes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ValvoLio.License.Common;
using Xunit;

namespace ValvoLio.License.Client.Tests
{
    // Works on the machine's real licence file and puts it back afterwards.
    public class LicenseTests : IDisposable
    {
        static readonly string StorePath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValvoLio"), "License.dat");
        /// <summary>
        /// Static, so it counts writes across all tests. The nth write is stamped n minutes ahead,
        /// and each stamp is later than the one before.
        /// </summary>
        static int _Writes;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test's changes are undone from this
        /// copy.
        /// </summary>
        readonly string[] _Saved = File.Exists(StorePath) ? File.ReadAllLines(StorePath) : null;

        public void Dispose()
        {
            // The restore goes through WriteStore, so the restored content also gets a fresh stamp
            // that License will notice.
            if (_Saved != null) WriteStore(_Saved); else File.Delete(StorePath);
        }

        // Each write gets its own time stamp, so the client sees the change.
        static void WriteStore(params string[] lines)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
            File.WriteAllLines(StorePath, lines);
            File.SetLastWriteTimeUtc(StorePath, DateTime.UtcNow.AddMinutes(++_Writes));
        }

        [Fact]
        public void MadeUpKeyIsRefusedAndTheFreshInstallStaysUnlicensed()
        {
            // No store file stands for a fresh install.
            File.Delete(StorePath);
            string encryptedLic;
            enValidationError ret = new License.LicenseValidator().ActivateLicense("ABCDE-FGHIJ-KLMNO-PQRST", out encryptedLic);

            Assert.Equal(enValidationError.KeyInvalid, ret);
            Assert.Equal("", encryptedLic);
            // The status is KeyActivationMissing, not KeyInvalid, so the refused key was not
            // stored.
            Assert.Equal(enValidationError.KeyActivationMissing, License.LicenseKeyStatus);
            Assert.Equal("No license key has been activated on this server.", License.GetLicenseKeyStatusAsText());
            Assert.True(License.LocalExpired);
            Assert.IsType<LicenseException>(License.InvalidLicenseReason);
            Assert.Equal("", License.GetValidLicenseKey());
            Assert.Null(License.ProductLocallyInstalled);
            Assert.Equal(0, License.NumberOfSeats);
            Assert.False(License.IsTrial);
            // An unset expiry is DateTime.FromOADate(0).
            Assert.Equal(new DateTime(1899, 12, 30), License.ExpirationDate);
            Assert.Equal("", License.LicenseKey);
            Assert.Equal("", License.ProductType);
            // The first run is recorded now, so both grace periods are still running.
            Assert.Single(File.ReadAllLines(StorePath));
            Assert.False(License.GracePeriodExpired);
            Assert.False(License.ClientGracePeriodExpired);
        }

        [Theory]
        [InlineData("1", false, false)]
        [InlineData("20", true, false)]
        [InlineData("40", true, true)]
        [InlineData("-2", true, true)]
        [InlineData("not a date", true, true)]
        public void GracePeriodsRunFromTheFirstRun(string daysAgo, bool clientExpired, bool expired)
        {
            int days;
            // A number becomes a stamp that many days back; any other text is written unchanged.
            // The cases show the client grace period ending between 1 and 20 days and the other
            // between 20 and 40. A stamp in the future (-2) or an unreadable one counts as expired
            // for both.
            WriteStore(int.TryParse(daysAgo, out days) ? DateTime.UtcNow.AddDays(-days).ToString("o") : daysAgo);

            Assert.Equal(clientExpired, License.ClientGracePeriodExpired);
            Assert.Equal(expired, License.GracePeriodExpired);
        }

        [Theory]
        [InlineData("not a licence", false, enValidationError.KeyTampered, "", "The license has been tampered with.")]
        [InlineData("MADE-UP-KEY", true, enValidationError.KeyInvalid, "MADE-UP-KEY", "The license key is invalid.")]
        public void StoredLicenceIsValidatedAgain(string stored, bool encrypt, enValidationError status, string key, string text)
        {
            // An unprotected second line is reported as tampered, with no key. A protected but
            // made-up key is reported as invalid and its key text is still returned, while
            // GetValidLicenseKey stays empty.
            if (encrypt)
                stored = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(stored), null, DataProtectionScope.LocalMachine));
            WriteStore(DateTime.UtcNow.ToString("o"), stored);

            Assert.Equal(status, License.LicenseKeyStatus);
            Assert.Equal(text, License.GetLicenseKeyStatusAsText());
            Assert.Equal(key, License.LicenseKey);
            Assert.Equal("", License.GetValidLicenseKey());
            Assert.True(License.LocalExpired);
        }
    }
}
