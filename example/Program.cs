/*
 * Builds a three-row in-memory invoice table, runs the Helper checks over it for one export
 * period, prints totals per tax code and then passes every collected message to
 * Helper.ShowErrList. Each check takes errList by ref and appends to it, so checking goes on past
 * the first problem and all messages are shown together at the end. Each row is read through the
 * Helper Extract methods and normalized (blank codes to ND, an empty tax code at 21% to PVM1). Its
 * chosen taxable value and amount are then added into a dictionary keyed by the final tax code.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Pragma_iMAS.Common.Example
{
    public static class Program
    {
        /// <summary>
        /// The tests show ShowErrList opening a Windows Forms window, and Windows Forms expects the
        /// single-threaded apartment that this attribute gives Main.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            List<string> errList = new List<string>();
            // A whole calendar month, one of the period shapes the tests expect
            // CheckExportPeriodInterval to accept without a message.
            DateTime periodFrom = new DateTime(2026, 11, 1);
            DateTime periodTo = new DateTime(2026, 11, 30);

            DataTable invoices = new DataTable("Invoices");
            invoices.Columns.Add("DocID", typeof(int));
            invoices.Columns.Add("DocNo", typeof(string));
            invoices.Columns.Add("DocDate", typeof(DateTime));
            invoices.Columns.Add("CustomerName", typeof(string));
            invoices.Columns.Add("VATCode", typeof(string));
            invoices.Columns.Add("CompanyCode", typeof(string));
            invoices.Columns.Add("CountryCode", typeof(string));
            invoices.Columns.Add("TaxCode", typeof(string));
            invoices.Columns.Add("TaxPercentage", typeof(decimal));
            invoices.Columns.Add("TaxableValue", typeof(decimal));
            invoices.Columns.Add("Amount", typeof(decimal));
            invoices.Columns.Add("TotalTaxableValue", typeof(decimal));
            invoices.Columns.Add("TotalAmount", typeof(decimal));
            invoices.Columns.Add("DocRowCount", typeof(int));
            // One document row with totals 0.04 and 0.01 above the row values, inside the 0.05 gap
            // for which the tests expect the document total to be taken.
            invoices.Rows.Add(1, "SF-001", new DateTime(2026, 11, 3), "UAB Pirkėjas", "LT100001", "300000001", "LT", "PVM1", 21m, 100m, 21m, 100.04m, 21.01m, 1);
            // Blank DocNo, CompanyCode, CountryCode and TaxCode; at 21% the empty tax code becomes
            // PVM1, so this row is summed together with row 1.
            invoices.Rows.Add(2, "", new DateTime(2026, 11, 10), "Kunde GmbH", "DE123456789", "", "", "", 21m, 200m, 42m, 200m, 42m, 2);
            // Dated after periodTo, so the date check reports it; its zero totals make the Choose
            // methods keep the row values 50 and 4.5.
            invoices.Rows.Add(3, "SF-003", new DateTime(2026, 12, 2), "Customer Inc.", "", "", "", "PVM2", 9m, 50m, 4.5m, 0m, 0m, 1);

            // The ID list starts empty and is filled from every row before CheckIfIdsNotEmpty
            // runs, so that check sees three IDs.
            FormXmlDocumentArgs args = new FormXmlDocumentArgs("isaf_2026_11.xml", new List<DocID_TableName>(), "S");
            foreach (DataRow dr in invoices.Rows)
                args.IDs.Add(new DocID_TableName { DocID = Helper.ExtractInt32FromDataRow(dr, "DocID"), TableName = invoices.TableName });

            // These period-level checks use the file name as the message prefix, while the row
            // checks below use docName.
            Helper.CheckIfIdsNotEmpty(ref errList, args.FileName, args.IDs);
            Helper.CheckExportPeriodInterval(ref errList, args.FileName, periodFrom, periodTo);

            Dictionary<string, ISAFTotalRow> totals = new Dictionary<string, ISAFTotalRow>();
            foreach (DataRow dr in invoices.Rows)
            {
                // Prefix for every message about this row, such as "Sąskaita 2 : ...".
                string docName = "Sąskaita " + Helper.ExtractInt32FromDataRow(dr, "DocID");
                Helper.CheckDataRowValueEntered(ref errList, docName, dr, "DocNo", "Sąskaitos numeris");

                string customerName = Helper.ExtractStringFromDataRow(dr, "CustomerName");
                Helper.CheckStringEntered(ref errList, docName, "Pirkėjo pavadinimas", customerName);
                Helper.CheckStringLength(ref errList, docName, "Pirkėjo pavadinimas", customerName, 256);

                DateTime docDate = Helper.ExtractDateTimeFromDataRow(dr, "DocDate");
                Helper.CheckDateTimeValidInteval(ref errList, docName, "Sąskaitos data", docDate, periodFrom, periodTo);

                string vatCode = Helper.ExtractStringFromDataRow(dr, "VATCode");
                string companyCode = Helper.ExtractStringFromDataRow(dr, "CompanyCode");
                string countryCode = Helper.ExtractStringFromDataRow(dr, "CountryCode");
                // Blank values must become ND before CheckCountryCode, because its tests pass ND
                // for a code that is not given.
                Helper.ChangeToND(ref vatCode);
                Helper.ChangeToND(ref companyCode);
                Helper.CheckCountryCode(ref errList, docName, customerName, vatCode, companyCode, countryCode);

                string taxCode = Helper.ExtractStringFromDataRow(dr, "TaxCode");
                decimal? taxPercentage = Helper.ExtractNullableDecimalFromDataRow(dr, "TaxPercentage");
                // Runs before the tax code check and before the code is used as a dictionary key,
                // so the check and the grouping both see PVM1 for row 2.
                Helper.ChangeTaxCodeToPVM1IfEmptyAndTaxPercentage21(taxPercentage, ref taxCode);
                // With the "Sale" register type the tests expect a missing tax code to be reported
                // whatever the VAT or country code.
                Helper.CheckTaxCodeEntered(ref errList, docName, "Mokesčio kodas", taxCode, taxPercentage, "Sale", vatCode, countryCode);

                int docRowCount = Helper.ExtractInt32FromDataRow(dr, "DocRowCount");
                // With rows 1 and 3 having one document row each, the document totals can replace
                // the row values there; row 2 has two rows and keeps its own.
                decimal taxableValue = Helper.ChooseTaxableValueOrTotalTaxableValue(Helper.ExtractDecimalFromDataRow(dr, "TaxableValue"), Helper.ExtractDecimalFromDataRow(dr, "TotalTaxableValue"), docRowCount);
                decimal amount = Helper.ChooseAmountOrTotalAmount(Helper.ExtractDecimalFromDataRow(dr, "Amount"), Helper.ExtractDecimalFromDataRow(dr, "TotalAmount"), docRowCount);

                // Rows with validation messages are still summed, so the totals cover all three
                // rows: two under PVM1 and one under PVM2.
                if (!totals.ContainsKey(taxCode))
                    totals.Add(taxCode, new ISAFTotalRow { TaxCode = taxCode });
                totals[taxCode].AddDoc(taxableValue, amount);
            }

            foreach (ISAFTotalRow total in totals.Values)
                Console.WriteLine(total.TaxCode + "\t" + total.DocCount + "\t" + total.TaxableValue + "\t" + total.Amount);

            // Called last because the tests close its window from a timer, which shows the call
            // does not return while the window is open.
            Helper.ShowErrList(errList);
        }
    }
}
