/*
 * Checks the licence provider through the standard LicenseManager, and the text form it uses for
 * licence dates.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Ralvenor.Fennedor.Libraries.Providers.License;
using Xunit;

namespace SMLTerminal17.Tests.Provider
{
    public class LicenseProviderTests
    {
        /// <summary>
        /// Marked like 006's AppLicense, with a GUID no licence file is ever issued for.
        /// </summary>
        [Guid("3C0B8E52-7A41-4F7D-9E36-0D5B2A9C1F84")]
        [LicenseProvider(typeof(RalvenorLicenseProvider))]
        public class LicensedPart
        {
        }

        [Fact]
        public void Validate_WithoutLicenceFile_GrantsNothing()
        {
            // Validate throws when the provider grants no licence, and IsValid must report false
            // for the same type without throwing.
            Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(LicensedPart), new LicensedPart()));
            Assert.False(LicenseManager.IsValid(typeof(LicensedPart)));
        }

        [Fact]
        public void LicenceDates_RoundTripInEightAsciiBytes()
        {
            DateTime date = new DateTime(2026, 3, 9);

            string text = RalvenorLicenseProvider.DateTimeToString(date);

            // ASCII counts one byte per character, so this pins the text to eight characters; the
            // parse must then return the same DateTime.
            Assert.Equal(8, System.Text.Encoding.ASCII.GetByteCount(text));
            Assert.Equal(date, RalvenorLicenseProvider.StringToDateTime(text));
        }
    }
}
