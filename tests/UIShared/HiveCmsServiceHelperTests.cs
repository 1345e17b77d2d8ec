/*
 * Tests two helpers: ProcessToPortConverter, which maps a process id to a port, and the lookup of
 * a user's process by name.
 */
using System;
using TELBEZO.Hive.Cms.UI.Shared;
using Xunit;

namespace Program.Tests.UIShared
{
    public class HiveCmsServiceHelperTests
    {
        [Fact]
        public void The_port_keeps_five_digits_of_the_process_id_and_folds_them_into_range()
        {
            // Ids longer than five digits keep their first five. Results above 65535 come back
            // 34464 lower, so 70000 gives 35536 and 999999 gives 99999, which gives 65535.
            Assert.Equal(4242, HiveCmsServiceHelper.ProcessToPortConverter(4242));
            Assert.Equal(12345, HiveCmsServiceHelper.ProcessToPortConverter(1234567));
            Assert.Equal(35536, HiveCmsServiceHelper.ProcessToPortConverter(70000));
            Assert.Equal(65535, HiveCmsServiceHelper.ProcessToPortConverter(999999));
        }

        [Fact]
        public void A_process_name_that_is_not_running_has_no_user_process()
        {
            // Mono has no WMI, so only the path that never asks for an owner runs here.
            string name = "no-such-process-" + Guid.NewGuid().ToString("N");
            // A missing process gives -1 as its id and 0 as its count.
            Assert.Equal(-1, HiveCmsServiceHelper.FindUserProcessId(name));
            Assert.Equal(0, HiveCmsServiceHelper.CurrentUserProcessCount(name));
        }
    }
}
