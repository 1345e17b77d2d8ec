/*
 * Checks the account data models: AccountModelValidator gathers every broken data-annotation rule
 * of a request into one ValidationException, with one message line per rule, and ProductVersion
 * parses, prints and compares versions of up to four numeric parts.
 */
using System;
using System.ComponentModel.DataAnnotations;
using TELBEZO.Account.Data.Models;
using TELBEZO.Account.Data.Requests;
using TELBEZO.Account.WebAPI.Client.Factories;
using TELBEZO.Account.Models.Validation;
using Xunit;

namespace Program.Tests.Account
{
    public class AccountDataTests
    {
        [Fact]
        public void Validate_passes_a_valid_model_and_lists_every_failed_rule()
        {
            AccountModelValidator.Validate(new LoginRequest("ann@acme.example", "secret1", ClientInfoFactory.CreateInstance(3, new ProductVersion(20))));

            // The constructor values pass, but the initializer then sets a bad email and a null
            // password, so two rules fail together.
            var login = new LoginRequest("ann@acme.example", "x", ClientInfoFactory.CreateInstance(3, new ProductVersion(20))) { Email = "not-an-email", Password = null };
            var error = Assert.Throws<ValidationException>(() => AccountModelValidator.Validate(login));
            // Each failed rule's message ends with a newline, the last one included.
            Assert.Equal("Invalid email address" + Environment.NewLine + "The password is required" + Environment.NewLine, error.Message);
        }

        [Fact]
        public void Password_and_id_attributes_enforce_their_ranges()
        {
            // The password length must be 6 to 100: 5 and 101 characters fail, 6 passes.
            var activate = new ActivateUserAccountRequest { FirstName = "Ann", LastName = "Lee", Password = "12345" };
            Assert.Contains("at least 6 characters", Assert.Throws<ValidationException>(() => AccountModelValidator.Validate(activate)).Message);
            activate.Password = new string('x', 101);
            Assert.Contains("cannot be more than 100 characters", Assert.Throws<ValidationException>(() => AccountModelValidator.Validate(activate)).Message);
            activate.Password = "123456";
            AccountModelValidator.Validate(activate);

            // UserId -1 fails the range rule and 0 passes, so zero is allowed.
            var change = new ChangeUserAccountPasswordRequest(-1, "secret1");
            Assert.Equal("The value must be greater or equal to zero" + Environment.NewLine, Assert.Throws<ValidationException>(() => AccountModelValidator.Validate(change)).Message);
            change.UserId = 0;
            AccountModelValidator.Validate(change);
        }

        [Fact]
        public void ProductVersion_parses_prints_and_orders_part_by_part()
        {
            // Parse trims surrounding spaces.
            var version = ProductVersion.Parse(" 20.1.2.3 ");
            Assert.Equal("20.1.2.3", version.ToString());
            // ToString prints only the parts given, while ToFullVersion pads to four parts with
            // zeros.
            Assert.Equal("20.1.2", new ProductVersion("20.1.2").ToString());
            Assert.Equal("20.0.0.0", new ProductVersion(20).ToFullVersion());

            // TryParse refuses null, blank text, an empty part, more than four parts, a zero major
            // part, a negative part and non-numbers, and leaves the out value null.
            foreach (var bad in new[] { null, " ", "1..2", "1.2.3.4.5", "0.1", "1.-1", "a.b" })
            {
                Assert.False(ProductVersion.TryParse(bad, out var parsed));
                Assert.Null(parsed);
            }
            // Parse throws InvalidCastException for unreadable text, and the constructors throw
            // InvalidOperationException for a zero major part or a negative part.
            Assert.Throws<InvalidCastException>(() => ProductVersion.Parse("x"));
            Assert.Throws<InvalidOperationException>(() => new ProductVersion(0));
            Assert.Throws<InvalidOperationException>(() => new ProductVersion(1, 0, -1));

            Assert.True(new ProductVersion(20, 1) > new ProductVersion(20, 0, 9, 9));
            Assert.True(new ProductVersion(20, 0, 1, 1) > new ProductVersion(20, 0, 1));
            Assert.True(new ProductVersion(19, 9) < new ProductVersion(20));
            Assert.True(new ProductVersion(20) >= ProductVersion.Parse("20.0.0.0"));
            Assert.True(new ProductVersion(20, 0, 1) <= new ProductVersion(20, 0, 2));
            Assert.True(new ProductVersion(20, 0, 1) == ProductVersion.Parse("20.0.1"));
            // != against null gives true without throwing, while CompareTo with a string throws.
            Assert.True(new ProductVersion(20) != null);
            Assert.Throws<Exception>(() => new ProductVersion(20).CompareTo("20"));
        }
    }
}
