/*
 * Exercises Utils and UrlBuilder directly, with no stub server: number parsing with and without
 * fallbacks, EAN check digits and barcode generation, control setters on a live form, and two
 * message builders.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace DradeZa.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void ParsesNumbersAndBeeps()
        {
            Assert.Equal(42, Utils.StrToInt("42"));
            // Formatting 2.5m with the current culture gives the input the machine's own decimal
            // separator.
            Assert.Equal(2.5m, Utils.StrToDecimal(2.5m.ToString()));
            Assert.Equal(12L, Utils.Parse<long>("12"));
            Assert.True(Utils.TryParse<int>("3"));
            Utils.Beep(BeepType.MB_ICONERROR);
        }

        [Fact]
        public void ParsingFallsBack()
        {
            object value;
            Assert.False(Utils.TryParse<double>("abc", out value));
            Assert.Equal(5, Utils.StrToInt("x", 5));
            Assert.Equal(0, Utils.StrToInt(null));
            Assert.Equal(1.5f, Utils.StrToFloat("", 1.5f));
            Assert.Equal(7, Utils.Parse<int>("x", 7));
            Assert.Equal("d", Utils.Parse<string>("x", "d"));
            using (var box = new TextBox { Text = "nope" })
            {
                // "nope" is not a number, so ValAsInt falls back to 3 and ValAsDecimal to 0m when
                // no default is given.
                Assert.Equal(3, Utils.ValAsInt(box, 3));
                Assert.Equal(0m, Utils.ValAsDecimal(box));
            }
        }

        [Fact]
        public void EanCheckDigits()
        {
            // Expected values follow the EAN-13 weights 1,3,1,3… over twelve digits: 400638133393
            // sums to 89, so the check digit is 1; 501234567890 sums to 90, giving 0.
            Assert.Equal(1, Utils._checksum_ean13("400638133393"));
            Assert.Equal(0, Utils._checksum_ean13("501234567890"));
            Assert.Equal(-1, Utils._checksum_ean13("40063813339X"));
            Assert.Equal(-1, Utils._checksum_ean13("123"));
            // EAN-8 weights start at 3: 4017072 gives 12+0+3+7+0+7+6 = 35, so the check digit is
            // 5.
            Assert.Equal(5, Utils._checksum_ean8("4017072"));
            Assert.Equal(-1, Utils._checksum_ean8("401707"));

            string ean8 = Utils.GetRandomEAN8();
            Assert.Equal(8, ean8.Length);
            // Subtracting '0' turns the eighth character into its digit, which must equal the
            // check digit over the first seven.
            Assert.Equal(ean8[7] - '0', Utils._checksum_ean8(ean8.Substring(0, 7)));
            Assert.Matches(@"^T\d{7}S$", Utils.NewBarcode("T", "S"));
        }

        [Fact]
        public void ControlHelpersAndMessages()
        {
            using (var form = new Form())
            {
                var box = new TextBox();
                form.Controls.Add(box);
                Utils.SetText(box, 15);
                Assert.Equal("15", Utils.GetText(box));
                // Reading Handle creates the box's window before Invoke is used on it.
                Assert.NotEqual(System.IntPtr.Zero, box.Handle);
                Utils.Invoke<TextBox>(box, b => b.Text = "16");
                Assert.Equal("16", box.Text);
                Utils.SetText(box);
                Assert.Equal("", box.Text);
                Utils.Disable(box);
                Assert.False(box.Enabled);
                Utils.Enable(box);
                Assert.True(box.Enabled);
                Utils.ReadOnly(box, true);
                Assert.True(box.ReadOnly);
                Utils.SetColor(box, Color.Black, Color.Yellow);
                Assert.Equal(Color.Yellow, box.ForeColor);
                Utils.VisibleControl(form, false);
                Assert.False(Utils.IsVisibleControl(form));
                Assert.Null(Utils.FindFocusedControl(form));
            }
            Assert.Equal("Не вказано значення code", Utils.EmptyValueStr("code"));
            Assert.Equal("Недопустиме значення 5", Utils.InvalidValueStr("5"));
            // Segments join with '/', query pairs follow in call order, and the space stays
            // unencoded.
            Assert.Equal("/api/v2/x/7?page=1&search=a b", new UrlBuilder("/api/v2", "x", "7").Append("page", 1).Append("search", "a b").ToString());
        }
    }
}
