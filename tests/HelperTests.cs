/*
 * xUnit tests that pin down Helper's checks, normalizers, DataRow extractors and Choose methods,
 * and ISAFTotalRow accumulation. Most check tests send both failing and passing input into one
 * shared errList and assert the exact list, which also proves that valid input adds no message.
 * NewInvoiceRow supplies typed rows so extraction and DataRow checks can be tried on real values
 * and on DBNull. The ShowErrList test uses a Windows Forms timer to read the open window's caption
 * and close it so the call can return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Xunit;

namespace Pragma_iMAS.Common.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Each call makes a new one-row table with fixed column types, so any column can be given
        /// DBNull; Rows.Add returns the row it added.
        /// </summary>
        private static DataRow NewInvoiceRow(object docNo, object date, object amount, object rowCount, object reverseCharge)
        {
            var table = new DataTable();
            table.Columns.Add("DocNo", typeof(string));
            table.Columns.Add("DocDate", typeof(DateTime));
            table.Columns.Add("Amount", typeof(decimal));
            table.Columns.Add("RowCount", typeof(int));
            table.Columns.Add("ReverseCharge", typeof(bool));
            return table.Rows.Add(docNo, date, amount, rowCount, reverseCharge);
        }

        [Fact]
        public void ShowErrListShowsOneBoxCaptionedPragmaIMAS()
        {
            string caption = null;
            // A Windows Forms timer ticks on the test thread through the message loop the open
            // dialog runs, so the handler can reach the form while ShowErrList is still waiting.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                if (Application.OpenForms.Count > 0)
                {
                    // Stopped before closing so no later tick sees a form that is closing or gone.
                    timer.Stop();
                    caption = Application.OpenForms[0].Text;
                    // Closing the window lets ShowErrList return, so the assert below runs.
                    Application.OpenForms[0].Close();
                }
            };
            timer.Start();
            // Two messages are passed, yet only one window is expected to open and carry the
            // caption.
            Helper.ShowErrList(new List<string> { "SF1 : a", "SF2 : b" });
            Assert.Equal("Pragma i.MAS", caption);
        }

        [Fact]
        public void CheckIfIdsNotEmptyRefusesExportWithNoInvoiceSelected()
        {
            var errList = new List<string>();
            var none = new FormXmlDocumentArgs("isaf.xml", new List<DocID_TableName>(), "");
            var one = new FormXmlDocumentArgs("isaf.xml", new List<DocID_TableName> { new DocID_TableName { DocID = 7, TableName = "Invoices" } }, "");
            // The empty list adds exactly one message with the file name as prefix, and the list
            // holding one ID adds none.
            Helper.CheckIfIdsNotEmpty(ref errList, none.FileName, none.IDs);
            Helper.CheckIfIdsNotEmpty(ref errList, one.FileName, one.IDs);
            Assert.Equal(new List<string> { "isaf.xml : Nepažymėta nei viena sąskaita faktūra." }, errList);
        }

        [Fact]
        public void BlankFieldsBecomeNDAndEmptyTaxCodeAt21BecomesPVM1()
        {
            // Covers whitespace only, a real code, an empty code at 21%, an empty code at 9% and a
            // code already set; only the whitespace value and the empty code at 21% change.
            string blank = "  ", code = "LT100", empty21 = "", empty9 = "", set21 = "PVM2";
            Helper.ChangeToND(ref blank);
            Helper.ChangeToND(ref code);
            Helper.ChangeTaxCodeToPVM1IfEmptyAndTaxPercentage21(21m, ref empty21);
            Helper.ChangeTaxCodeToPVM1IfEmptyAndTaxPercentage21(9m, ref empty9);
            Helper.ChangeTaxCodeToPVM1IfEmptyAndTaxPercentage21(21m, ref set21);
            Assert.Equal(new[] { "ND", "LT100", "PVM1", "", "PVM2" }, new[] { blank, code, empty21, empty9, set21 });
        }

        [Fact]
        public void CheckFieldsCollectOneMessageForEachWrongField()
        {
            var errList = new List<string>();
            // Four characters against a limit of 3 give the default message, the fifth argument
            // replaces that text, and exactly 3 characters pass, so the limit is inclusive.
            Helper.CheckStringLength(ref errList, "SF1", "Pavadinimas", "ABCD", 3);
            Helper.CheckStringLength(ref errList, "SF1", "Pavadinimas", "ABCD", 3, "Per ilgas");
            Helper.CheckStringLength(ref errList, "SF1", "Pavadinimas", "ABC", 3);
            // A single space counts as not entered; "A1" adds nothing.
            Helper.CheckStringEntered(ref errList, "SF1", "Numeris", " ");
            Helper.CheckStringEntered(ref errList, "SF1", "Numeris", "A1");
            // DBNull in DocNo gives the DataRow message, and "A1" in the next row passes.
            Helper.CheckDataRowValueEntered(ref errList, "SF1", NewInvoiceRow(DBNull.Value, DBNull.Value, 1m, 1, false), "DocNo", "Numeris");
            Helper.CheckDataRowValueEntered(ref errList, "SF1", NewInvoiceRow("A1", DBNull.Value, 1m, 1, false), "DocNo", "Numeris");
            Assert.Equal(new List<string>
            {
                "SF1 : 'Pavadinimas' yra per ilgas, jis gali būti iki 3 simbolių ilgio",
                "SF1 : Per ilgas",
                "SF1 : 'Numeris' turi būti užpildytas",
                "SF1 : Nenurodyta 'Numeris', laukas turi būti užpildytas"
            }, errList);
        }

        /// <summary>
        /// Without a tax code, only Purchase rows with an LT-prefixed VAT code or LT country pass,
        /// and "PURCHASE" shows the register type is matched case-insensitively; a Sale row fails
        /// even with an LT code, and a given PVM1 always passes.
        /// </summary>
        [Theory]
        [InlineData("", "Purchase", "LT100", "", 0)]
        [InlineData("", "PURCHASE", "DE100", "LT", 0)]
        [InlineData("", "Purchase", "DE100", "DE", 1)]
        [InlineData("", "Sale", "LT100", "LT", 1)]
        [InlineData("PVM1", "Sale", "DE100", "DE", 0)]
        public void CheckTaxCodeEnteredExemptsOnlyLithuanianSuppliersInPurchaseRegister(string taxCode, string registryType, string vatCode, string countryCode, int errors)
        {
            var errList = new List<string>();
            Helper.CheckTaxCodeEntered(ref errList, "SF1", "Mokesčio kodas", taxCode, 21m, registryType, vatCode, countryCode);
            Assert.Equal(errors, errList.Count);
            if (errors > 0)
                Assert.Equal("SF1 : Nenurodyta 'Mokesčio kodas', kada nurodyti būtina", errList[0]);
        }

        /// <summary>
        /// An error appears only where a real company code meets an empty country code and a VAT
        /// code that is ND or US-prefixed; rows with ND company code or a country code pass.
        /// </summary>
        [Theory]
        [InlineData("DE100", "ND", "", 0)]
        [InlineData("ND", "123", "", 1)]
        [InlineData("US100", "ND", "", 0)]
        [InlineData("US100", "123", "", 1)]
        [InlineData("ND", "ND", "US", 0)]
        public void CheckCountryCodeAsksForCountryWithoutEUVATCode(string vatCode, string companyCode, string countryCode, int errors)
        {
            var errList = new List<string>();
            Helper.CheckCountryCode(ref errList, "SF1", "UAB Pirkėjas", vatCode, companyCode, countryCode);
            Assert.Equal(errors, errList.Count);
            if (errors > 0)
                Assert.StartsWith("SF1 : UAB Pirkėjas. Jei nenurodytas PVM mokėtojo kodas", errList[0]);
        }

        [Fact]
        public void ExtractReadsTypedValuesAndDefaultsOnDBNullOrBlank()
        {
            var date = new DateTime(2026, 3, 15);
            // The padded " A1 " comes back trimmed, and each typed column is returned with its
            // stored value.
            DataRow full = NewInvoiceRow(" A1 ", date, 12.5m, 3, true);
            Assert.Equal("A1", Helper.ExtractStringFromDataRow(full, "DocNo"));
            Assert.Equal(date, Helper.ExtractDateTimeFromDataRow(full, "DocDate"));
            Assert.Equal(date, Helper.ExtractNullableDateTimeFromDataRow(full, "DocDate"));
            Assert.Equal(12.5m, Helper.ExtractDecimalFromDataRow(full, "Amount"));
            Assert.Equal(12.5m, Helper.ExtractNullableDecimalFromDataRow(full, "Amount"));
            Assert.Equal(3, Helper.ExtractInt32FromDataRow(full, "RowCount"));
            Assert.True(Helper.ExtractBooleanFromDataRow(full, "ReverseCharge"));

            // Whitespace gives "", DBNull gives the type default for the plain extractors and null
            // for the nullable ones.
            DataRow empty = NewInvoiceRow("  ", DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
            Assert.Equal("", Helper.ExtractStringFromDataRow(empty, "DocNo"));
            Assert.Equal(DateTime.MinValue, Helper.ExtractDateTimeFromDataRow(empty, "DocDate"));
            Assert.Null(Helper.ExtractNullableDateTimeFromDataRow(empty, "DocDate"));
            Assert.Equal(0m, Helper.ExtractDecimalFromDataRow(empty, "Amount"));
            Assert.Null(Helper.ExtractNullableDecimalFromDataRow(empty, "Amount"));
            Assert.Equal(0, Helper.ExtractInt32FromDataRow(empty, "RowCount"));
            Assert.False(Helper.ExtractBooleanFromDataRow(empty, "ReverseCharge"));
        }

        /// <summary>
        /// Decimals cannot be attribute arguments in C#, so the cases are written as doubles and
        /// cast. One row at 121.05 against total 121.00 takes the total, 121.10 keeps the row
        /// value, two rows always keep it, and a zero total is ignored.
        /// </summary>
        [Theory]
        [InlineData(121.05, 121.00, 1, 121.00)]
        [InlineData(121.10, 121.00, 1, 121.10)]
        [InlineData(121.05, 121.00, 2, 121.05)]
        [InlineData(121.05, 0, 1, 121.05)]
        public void ChooseTakesDocumentTotalOnOneRowWithinTolerance(double rowValue, double totalValue, int rowCount, double expected)
        {
            Assert.Equal((decimal)expected, Helper.ChooseAmountOrTotalAmount((decimal)rowValue, (decimal)totalValue, rowCount));
            Assert.Equal((decimal)expected, Helper.ChooseTaxableValueOrTotalTaxableValue((decimal)rowValue, (decimal)totalValue, rowCount));
        }

        /// <summary>
        /// 2026 is not a leap year, so February ends on the 28th; whole months and the two
        /// half-years pass, while a month cut short by a day or a quarter fails.
        /// </summary>
        [Theory]
        [InlineData("2026-02-01", "2026-02-28", 0)]
        [InlineData("2026-01-01", "2026-06-30", 0)]
        [InlineData("2026-07-01", "2026-12-31", 0)]
        [InlineData("2026-02-01", "2026-02-27", 1)]
        [InlineData("2026-01-01", "2026-03-31", 1)]
        public void CheckExportPeriodIntervalAcceptsWholeMonthOrHalfYear(string from, string to, int errors)
        {
            var errList = new List<string>();
            Helper.CheckExportPeriodInterval(ref errList, "isaf.xml", DateTime.Parse(from), DateTime.Parse(to));
            Assert.Equal(errors, errList.Count);
        }

        [Fact]
        public void CheckDateTimeValidIntevalRefusesDateOutsideInterval()
        {
            var errList = new List<string>();
            DateTime min = new DateTime(2026, 1, 1), max = new DateTime(2026, 1, 31);
            // The bounds are inclusive: 31 January passes, 1 February fails, the nullable overload
            // adds nothing for null, and 31 December 2025 fails.
            Helper.CheckDateTimeValidInteval(ref errList, "SF1", "Data", new DateTime(2026, 1, 31), min, max);
            Helper.CheckDateTimeValidInteval(ref errList, "SF1", "Data", new DateTime(2026, 2, 1), min, max);
            Helper.CheckDateTimeValidInteval(ref errList, "SF2", "Data", (DateTime?)null, min, max);
            Helper.CheckDateTimeValidInteval(ref errList, "SF2", "Data", (DateTime?)new DateTime(2025, 12, 31), min, max);
            // The expected text uses ToShortDateString, so it matches whatever date format the
            // current culture gives.
            string interval = "[" + min.ToShortDateString() + ", " + max.ToShortDateString() + "]";
            Assert.Equal(new List<string> { "SF1 : Netinkama 'Data' - turi būti intervale " + interval, "SF2 : Netinkama 'Data' - turi būti intervale " + interval }, errList);
        }

        [Fact]
        public void AddDocSumsDocumentsOfOneTaxCode()
        {
            var total = new ISAFTotalRow { TaxCode = "PVM1" };
            // Two AddDoc calls must raise DocCount to 2 and sum both values, giving 150.5 and
            // 31.61, while RegisterType stays at the value asserted below.
            total.AddDoc(100m, 21m);
            total.AddDoc(50.5m, 10.61m);
            Assert.Equal(new object[] { "PVM1", 2, 150.5m, 31.61m, "Išrašomos" }, new object[] { total.TaxCode, total.DocCount, total.TaxableValue, total.Amount, total.RegisterType });
        }
    }
}
