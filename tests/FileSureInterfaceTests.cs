/*
 * Checks two FileSureInterface behaviours: that Helper.HasProcessLocking follows the DLP value in
 * the FileSure registry key, and how ManagedMachineStatus words the time since its last contact.
 */
using System;
using FileSureInterface;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class FileSureInterfaceTests
    {
        [Fact]
        public void ProcessLockingFollowsTheDLPValue()
        {
            using (RegistryKey key = CloudSupportTests.FileSureKey())
            {
                key.DeleteValue("DLP", false);
                // Each assertion reads the property again after the registry changes, so the value
                // is not cached from an earlier read.
                Assert.False(Helper.HasProcessLocking);
                key.SetValue("DLP", 1, RegistryValueKind.DWord);
                Assert.True(Helper.HasProcessLocking);
                // The value is removed again so it does not leak into other tests that expect
                // process locking off.
                key.DeleteValue("DLP", false);
            }
        }

        [Fact]
        public void LastContactSpanAsText()
        {
            ManagedMachineStatus status = new ManagedMachineStatus("pc1");
            // Before any contact is set the text is empty.
            Assert.Equal("", status.LastContactSpanAsString);
            // The half-unit offsets show that fractions are cut off: 20.5 seconds reads as 20
            // seconds.
            status.LastContact = DateTime.Now.AddSeconds(-20.5);
            Assert.Equal("20 seconds", status.LastContactSpanAsString);
            status.LastContact = DateTime.Now.AddSeconds(-90.5);
            Assert.Equal("1 minutes and 30 seconds", status.LastContactSpanAsString);
            // Past an hour, seconds are dropped: 125.5 minutes reads as 2 hours and 5 minutes.
            status.LastContact = DateTime.Now.AddMinutes(-125.5);
            Assert.Equal("2 hours and 5 minutes", status.LastContactSpanAsString);
            // Hours are not rolled into days: 1500.5 minutes reads as 25 hours and 0 minutes.
            status.LastContact = DateTime.Now.AddMinutes(-1500.5);
            Assert.Equal("25 hours and 0 minutes", status.LastContactSpanAsString);
        }
    }
}
