/*
 * Tests RegAccess against a branch under HKEY_CURRENT_USER that is unique to each test instance.
 * The constructor points RegAccess's shared location at the new branch, and Dispose removes the
 * whole subtree. Assembly-wide serial runs keep one test's location from being swapped out during
 * another. The tests cover overwriting a value, the form that stores a default when the value is
 * missing, failure when the branch cannot open, and a missing value in the plain form.
 */
using System;
using com.lorrelor.pocketdisk;
using Microsoft.Win32;
using Xunit;

namespace Security.Tests
{
    public class RegAccessTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID for every instance keeps values from one test out of the next.
        /// </summary>
        private readonly string branch = @"SOFTWARE\SecurityTests\" + Guid.NewGuid().ToString("N");

        public RegAccessTests()
        {
            RegAccess.SetRegisterLocation(RegAccess.REG_LOCATION.CurrentUser, branch);
        }

        public void Dispose()
        {
            // Passing false avoids an exception when a test never created the branch.
            Registry.CurrentUser.DeleteSubKeyTree(branch, false);
        }

        [Fact]
        public void ValueWrittenUnderBranchReadsBack()
        {
            string value;
            Assert.True(RegAccess.SetRegisterValue("Name", "first"));
            // Writing the same name twice overwrites the value; only the second value is read
            // back.
            Assert.True(RegAccess.SetRegisterValue("Name", "second"));
            Assert.True(RegAccess.GetRegisterValue("Name", out value));
            Assert.Equal("second", value);
        }

        [Fact]
        public void DefaultFormStoresTheDefaultWhenMissing()
        {
            string value;
            // the first call creates the branch, the second finds it without the value
            Assert.True(RegAccess.GetRegisterValue("Name", "fallback", out value));
            Assert.Equal("fallback", value);
            // The default form also writes its default, so later plain reads find both values.
            Assert.True(RegAccess.GetRegisterValue("Other", "other", out value));
            Assert.True(RegAccess.GetRegisterValue("Name", out value));
            Assert.Equal("fallback", value);
            Assert.True(RegAccess.GetRegisterValue("Other", out value));
            Assert.Equal("other", value);
        }

        [Fact]
        public void DefaultFormFailsWithTheDefaultWhenTheBranchCannotOpen()
        {
            string value;
            // a branch name past the registry's 255 characters cannot be opened
            RegAccess.SetRegisterLocation(RegAccess.REG_LOCATION.CurrentUser, new string('x', 300));
            // When the branch cannot open, the default form returns false and still hands back the
            // default.
            Assert.False(RegAccess.GetRegisterValue("Name", "fallback", out value));
            Assert.Equal("fallback", value);
        }

        [Fact]
        public void MissingValueInPlainFormFails()
        {
            string value;
            RegAccess.SetRegisterValue("Name", "first");
            Assert.False(RegAccess.GetRegisterValue("Missing", out value));
            // The plain form sets the out value to an empty string on failure, and its error text
            // names the branch.
            Assert.Equal("", value);
            Assert.Contains(branch, RegAccess.GetErrorInfo());
        }
    }
}
