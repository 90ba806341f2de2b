/*
 * These tests drive Scanner with Barcode2.Trigger, which hands a code to each armed reader and
 * then disarms it. Codes count only between Start and Stop or Terminate, and every read, failed
 * ones included, re-arms the reader.
 */
using System.Collections.Generic;
using Symbol.Barcode2;
using Xunit;

namespace DradeZa.Tests
{
    public class ScannerTests
    {
        [Fact]
        public void ReadReachesOnScanCodeAndRearms()
        {
            var scanner = new Scanner();
            var codes = new List<string>();
            int collections = 0;
            scanner.OnScanCode += codes.Add;
            scanner.OnScanCollection += c => collections++;

            // Nothing is armed before Start, so this code is lost.
            Barcode2.Trigger("unarmed");
            scanner.Start();
            Barcode2.Trigger("4006381333931");
            // Because Trigger disarms, this second code only arrives if the scanner armed itself
            // again after the first read.
            Barcode2.Trigger("40170725");
            scanner.Terminate();
            Barcode2.Trigger("after terminate");

            Assert.Equal(new[] { "4006381333931", "40170725" }, codes);
            Assert.Equal(2, collections);
        }

        [Fact]
        public void NoDataAndCancelRearmWithoutACode()
        {
            var scanner = new Scanner();
            var codes = new List<string>();
            scanner.OnScanCode += codes.Add;
            scanner.Start();

            // ENODATA and CANCELED yield no code but still re-arm, as the later "42" shows.
            Barcode2.Trigger("", Results.ENODATA);
            Barcode2.Trigger("", Results.CANCELED);
            Barcode2.Trigger("42");
            scanner.Stop();
            // After Stop, nothing is armed, so this code is lost.
            Barcode2.Trigger("stopped");
            scanner.Terminate();

            Assert.Equal(new[] { "42" }, codes);
        }
    }
}
