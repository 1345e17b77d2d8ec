using System;
using TELBEZO.Hive.Cms.UI.Shared;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Enums;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Extensions;
using TELBEZO.Hive.Cms.UI.Shared.Responses;
using Xunit;

namespace Program.Tests.UIShared
{
    public class HiveCmsServiceHelperTests
    {
        [Fact]
        public void The_port_keeps_five_digits_of_the_process_id_and_folds_them_into_range()
        {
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
            Assert.Equal(-1, HiveCmsServiceHelper.FindUserProcessId(name));
            Assert.Equal(0, HiveCmsServiceHelper.CurrentUserProcessCount(name));
        }

        [Fact]
        public void Enum_descriptions_are_looked_up_both_ways()
        {
            Assert.Equal("Label Style", StyleType.Label.GetEnumDescription());
            Assert.Equal("Success", ResponseType.Success.GetEnumDescription());
            Assert.Equal(StyleType.Band, EnumExtension.GetValueFromDescription<StyleType>("Band Style"));
            Assert.Equal(ResponseType.Failure, EnumExtension.GetValueFromDescription<ResponseType>("Failure"));
            // A member with a description is not found by its name.
            Assert.Throws<ArgumentException>(() => EnumExtension.GetValueFromDescription<StyleType>("Label"));
        }

        [Fact]
        public void A_lisp_request_keeps_the_function_only_when_the_file_defines_it()
        {
            string lisp = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(lisp, "(DEFUN c:Hello (/ x)\r\n  (princ))");
            try
            {
                Assert.Equal("c:hello", new LoadAcadLispRequest(lisp, "c:hello", "HELLO").FunctionName);
                Assert.Equal("", new LoadAcadLispRequest(lisp, "c:Other", "OTHER").FunctionName);
                Assert.Equal("", new LoadAcadLispRequest(lisp + ".missing", "c:Hello", "HELLO").FunctionName);
            }
            finally
            {
                System.IO.File.Delete(lisp);
            }
        }
    }
}
