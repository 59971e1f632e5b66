/*
 * Exercises the validation state of list rows: text rows checked by the delegate in
 * ValueRegexAction, numeric rows bounded by Min and Max, and a code row that remembers its last
 * accepted value. The tests show two flags. Validates follows the current value at once, while
 * IsValid changes only when FieldValidates runs. The code row also reports through a messenger
 * when the view puts an old value back.
 */
using System.Collections.Generic;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Utils;
using MvvmCross.Plugin.Messenger;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.MvvmApp
{
    public class ListItemValidationTests
    {
        [Fact]
        public void ATextRowKeepsItsRuleAndShowsWhetherItsValueDoes()
        {
            // Each entry pairs a row with one value its rule accepts and one it rejects. A null
            // accepted value skips the accepting half, as for the serial row, whose rule rejects
            // everything.
            var rows = new (TextListItemModel Row, string Valid, string Invalid)[]
            {
                (new TextListItemModel(31) { ValueRegexAction = Functions.IsValidBasicText }, "server.example.com", "serwer-główny"),
                (new TextNumericPortListItemModel(5, new MvxMessengerHub()) { ValueRegexAction = Functions.IsValidPort }, "65535", "65536"),
                (new PhoneNumberListItemModel(15) { ValueRegexAction = Functions.IsPhoneNumber }, "+48601234567", "601 234 567"),
                (new HexTextListItemModel(32) { ValueRegexAction = Functions.IsHexCodeText }, "0aF9", "0x1F"),
                (new PasswordTextListItemModel(6) { ValueRegexAction = Functions.IsCodeText }, "123456", "12a4"),
                (new TextNumericListItemModel(15) { ValueRegexAction = Functions.IsOnlyDigitsEmptyable }, "", "4 2"),
                (new SerialTextListItemModel(9) { ValueRegexAction = v => false }, null, "01000001")
            };

            foreach (var (row, valid, invalid) in rows)
            {
                if (valid != null)
                {
                    row.Value = valid;
                    Assert.True(row.FieldValidates(), $"{row.GetType().Name}: {valid}");
                    Assert.True(row.IsValid);
                }

                row.Value = invalid;
                // Setting Value updates Validates at once, but IsValid keeps its earlier true
                // until FieldValidates runs on the next lines.
                Assert.False(row.Validates, $"{row.GetType().Name}: {invalid}");
                Assert.True(row.IsValid);
                Assert.False(row.FieldValidates());
                Assert.False(row.IsValid);

                if (valid != null)
                {
                    // Setting a good value through ObservableValue brings both FieldValidates and
                    // IsValid back to true.
                    row.ObservableValue = valid;
                    Assert.True(row.FieldValidates());
                    Assert.True(row.IsValid);
                }
            }

            var port = new TextNumericPortListItemModel(5, null) { ValueRegexAction = Functions.IsValidPort };
            // An empty port row fails the port rule.
            Assert.False(port.FieldValidates());
            var address = new TextListItemModel(31) { ValueRegexAction = Functions.IsValidBasicText };
            // An empty basic-text row passes its rule.
            Assert.True(address.FieldValidates());
            // A row with no ValueRegexAction accepts any text, including spaces and non-ASCII
            // letters.
            var free = new TextListItemModel(15) { Value = "Wejście główne" };
            Assert.True(free.FieldValidates());
        }

        [Fact]
        public void ANumericRowTakesMinToMaxInclusive()
        {
            // Both bounds are inclusive: 20 and 259200 pass, while 19.5 just below and 259201 just
            // above fail.
            var row = new NumericListItemModel { Min = 20, Max = 259200 };

            foreach (var value in new double[] { 20, 86400, 259200 })
            {
                row.Value = value;
                Assert.True(row.FieldValidates(), value.ToString());
            }

            foreach (var value in new double[] { 19.5, 0, 259201, -20 })
            {
                row.ObservableValue = value;
                Assert.False(row.FieldValidates(), value.ToString());
                Assert.False(row.IsValid);
            }
        }

        [Fact]
        public void ACodeRowRemembersItsLastProperValueAndTellsWhenTheViewPutItBack()
        {
            var messenger = new MvxMessengerHub();
            var notices = new List<SnackBarMessage>();
            var token = messenger.Subscribe<SnackBarMessage>(notices.Add);
            var code = new PasswordTextListItemModel(6, messenger)
            {
                Text = "Service code",
                WrongCodeInfo = "4 to 6 digits",
                ValueRegexAction = Functions.IsCodeText
            };

            code.Value = "2468";
            // "24" breaks the rule, so LastProperValue keeps "2468" while the field itself holds
            // the bad value.
            code.Value = "24";
            Assert.Equal("2468", code.LastProperValue);
            Assert.False(code.FieldValidates());

            code.ObservableValue = "135792";
            Assert.Equal("135792", code.LastProperValue);

            // SetAnyValue stores the value but leaves LastProperValue at the earlier "135792".
            code.SetAnyValue("9999");
            Assert.Equal("9999", code.Value);
            Assert.Equal("135792", code.LastProperValue);

            code.ValueRestored();
            // ValueRestored publishes a single SnackBarMessage that joins Text and WrongCodeInfo
            // with ": ".
            Assert.Equal("Service code: 4 to 6 digits", Assert.Single(notices).SnackBarMessageModel.Message);
            token.Dispose();
        }
    }
}
