/*
 * An xUnit test for EmailUtilities.IsEmailAddress. One well-formed address must pass. Inputs that
 * lack the local part, the @, the domain or its dot-suffix must fail, and so must the empty
 * string.
 */
#region Using Directives

using System;
using Priberex.Merced.Outlook.Utilities;
using Xunit;

#endregion // Using Directives

namespace Priberex.Merced.Outlook.Utilities
{
    public sealed class EmailUtilitiesTest
    {
        #region Test Methods

        [Fact]
        public void TestIsEmailAddress()
        {
            // positive tests
            Assert.True(EmailUtilities.IsEmailAddress("a@b.com"));

            // negative tests
            Assert.False(EmailUtilities.IsEmailAddress("a@b"));
            Assert.False(EmailUtilities.IsEmailAddress("a@"));
            Assert.False(EmailUtilities.IsEmailAddress("a"));
            Assert.False(EmailUtilities.IsEmailAddress("@b.com"));
            Assert.False(EmailUtilities.IsEmailAddress("@b"));
            Assert.False(EmailUtilities.IsEmailAddress("@"));
            // The empty string is rejected by IsEmailAddress's early IsNullOrEmpty check, before
            // any regex is built.
            Assert.False(EmailUtilities.IsEmailAddress(String.Empty));
        }

        #endregion // Test Methods
    }
}
