/*
 * Static validation and conversion helpers shared by document exports. Each Check method appends
 * messages to a caller-owned error list through AddToErrList, which prefixes every entry with the
 * document name; ShowErrList later shows everything collected in one message box. The Extract
 * methods read a DataRow column and return a default when the value is null, DBNull or blank text.
 * Otherwise they parse the trimmed text, so text that does not parse throws rather than falling
 * back to the default.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Pragma_iMAS.Common
{
    public static class Helper
    {
        /// <summary>
        /// Each entry is followed by a newline, so an empty list still opens a message box, with no
        /// text in it.
        /// </summary>
        public static void ShowErrList(List<string> errList)
        {
            string errText = "";
            foreach (var err in errList) 
                errText += err + "\n";
            MessageBox.Show(errText, "Pragma i.MAS");
        }

        /// <summary>
        /// Entries take the form "docName : errText".
        /// </summary>
        public static void AddToErrList(ref List<string> errList, string docName, string errText)
        {
            errList.Add(docName + " : " + errText);
        }
        /// <summary>
        /// A null list and an empty list are handled alike: either adds one error under fileName,
        /// and neither throws.
        /// </summary>
        public static void CheckIfIdsNotEmpty(ref List<string> errList, string fileName, List<DocID_TableName> ids)
        {
            if (ids == null || ids.Count == 0)
            {
                AddToErrList(ref errList, fileName, "Nepažymėta nei viena sąskaita faktūra.");
            }
        }

        /// <summary>
        /// Blank or whitespace-only text becomes "ND", the value that CheckCountryCode tests for.
        /// The text must not be null, because Trim is called on it.
        /// </summary>
        public static void ChangeToND(ref string text)
        {
            if (text.Trim() == "")
                text = "ND";
        }

        /// <summary>
        /// The code is filled in only when the percentage is exactly 21 and the code is null or
        /// empty. For example, 21 with "" gives "PVM1", 21 with "PVM2" keeps "PVM2", and a null
        /// percentage changes nothing.
        /// </summary>
        public static void ChangeTaxCodeToPVM1IfEmptyAndTaxPercentage21(decimal? taxPercentage, ref string taxCode)
        {
            if (taxPercentage != null)
                if (taxCode == null || taxCode == "")
                    if (taxPercentage == 21 && taxPercentage != null)
                        taxCode = "PVM1";
        }

        /// <summary>
        /// Runs only when countryCode is not exactly two characters long. countryCode and vatCode
        /// must be non-null.
        /// </summary>
        public static void CheckCountryCode(ref List<string> errList, string docName, string companyName, string vatCode, string companyCode, string countryCode)
        {
            if (countryCode.Length != 2)
            {
                // Set when vatCode starts with any of the listed two-letter prefixes, which the
                // error text treats as EU member-state VAT codes.
                bool isEUCountry = false;
                if (vatCode.StartsWith("AT") || vatCode.StartsWith("BE") || vatCode.StartsWith("BG") || vatCode.StartsWith("HR") ||
                    vatCode.StartsWith("CY") || vatCode.StartsWith("CZ") || vatCode.StartsWith("DK") || vatCode.StartsWith("EE") ||
                    vatCode.StartsWith("FI") || vatCode.StartsWith("FR") || vatCode.StartsWith("DE") || vatCode.StartsWith("EL") ||
                    vatCode.StartsWith("HU") || vatCode.StartsWith("IE") || vatCode.StartsWith("IT") || vatCode.StartsWith("LV") ||
                    vatCode.StartsWith("LT") || vatCode.StartsWith("LU") || vatCode.StartsWith("MT") || vatCode.StartsWith("NL") ||
                    vatCode.StartsWith("PL") || vatCode.StartsWith("PT") || vatCode.StartsWith("RO") || vatCode.StartsWith("SK") || 
                    vatCode.StartsWith("SI") || vatCode.StartsWith("ES") || vatCode.StartsWith("SE") || vatCode.StartsWith("GB"))
                    isEUCountry = true;               

                // An error is raised when vatCode is "ND", or when its prefix is not listed and
                // companyCode is not "ND". For example, with an empty country, vatCode "US1" and
                // companyCode "X1" give an error, while vatCode "DE1" does not.
                if (vatCode == "ND" || (!isEUCountry && companyCode != "ND"))
                {
                    AddToErrList(ref errList, docName, companyName + ". Jei nenurodytas PVM mokėtojo kodas arba nurodytas ne ES valstybių narių PVM mokėtojo kodas ir nurodytas asmens identifikacinis numeris užsienio valstybėje, tuomet būtina nurodyti šalies kodą iš dviejų raidžių pagal ISO 3166-1 alpha 2 standartą. ");                    
                }
            }
        }

        /// <summary>
        /// A text exactly allowedLength long passes. A non-empty customText replaces the generated
        /// message. text must not be null.
        /// </summary>
        public static void CheckStringLength(ref List<string> errList, string docName, string fieldName, string text, int allowedLength, string customText = "")
        {
            if (text.Length > allowedLength)
                if (customText.Length > 0)
                    AddToErrList(ref errList, docName, customText);
                else
                    AddToErrList(ref errList, docName, "'" + fieldName + "' yra per ilgas, jis gali būti iki " + allowedLength + " simbolių ilgio");
        }

        /// <summary>
        /// A null text passes; only empty or whitespace-only text is reported as missing.
        /// </summary>
        public static void CheckStringEntered(ref List<string> errList, string docName, string fieldName, string text)
        {
            if (text != null && text.Trim().Length == 0)
                AddToErrList(ref errList, docName, "'" + fieldName + "' turi būti užpildytas");
        }

        /// <summary>
        /// fieldName selects the column, and fieldTitle is the label shown in the message. Null,
        /// DBNull and blank text all count as not entered.
        /// </summary>
        public static void CheckDataRowValueEntered(ref List<string> errList, string docName, DataRow dr, string fieldName, string fieldTitle)
        {
            if (dr[fieldName] == null || dr[fieldName] == DBNull.Value || dr[fieldName].ToString().Trim() == "")
                AddToErrList(ref errList, docName, "Nenurodyta '" + fieldTitle + "', laukas turi būti užpildytas");
        }

        /// <summary>
        /// Missing values give null. Otherwise the trimmed text goes through DateTime.Parse, which
        /// uses the current culture's date format.
        /// </summary>
        public static DateTime? ExtractNullableDateTimeFromDataRow(DataRow dr, string fieldName)
        {
            DateTime? val = null;
            if (dr[fieldName] != null && dr[fieldName] != DBNull.Value && dr[fieldName].ToString().Trim() != "")
            {
                val = DateTime.Parse(dr[fieldName].ToString().Trim());
            }
            return val;
        }
        /// <summary>
        /// Missing values give DateTime.MinValue instead of null, so callers cannot tell "missing"
        /// from a real minimum date.
        /// </summary>
        public static DateTime ExtractDateTimeFromDataRow(DataRow dr, string fieldName)
        {
            DateTime val = DateTime.MinValue;
            if (dr[fieldName] != null && dr[fieldName] != DBNull.Value && dr[fieldName].ToString().Trim() != "")
            {
                val = DateTime.Parse(dr[fieldName].ToString().Trim());
            }
            return val;
        }


        /// <summary>
        /// Missing values give 0. decimal.Parse uses the current culture, so the expected decimal
        /// separator follows the machine settings.
        /// </summary>
        public static decimal ExtractDecimalFromDataRow(DataRow dr, string fieldName)
        {
            decimal val = 0;
            if (dr[fieldName] != null && dr[fieldName] != DBNull.Value && dr[fieldName].ToString().Trim() != "")
            {
                val = decimal.Parse(dr[fieldName].ToString().Trim());
            }
            return val;
        }

        /// <summary>
        /// The document total replaces the row amount only when the document has exactly one row,
        /// the total is non-zero, and the two differ by less than 0.1. For example, an amount of
        /// 10.00 with a total of 10.05 gives 10.05. A total of 10.20 gives 10.00, and any count
        /// other than 1 gives the amount.
        /// </summary>
        public static decimal ChooseAmountOrTotalAmount(decimal amount, decimal totalAmount, decimal DocRowCount)
        {
            decimal totalAmount_ = 0;

            if (totalAmount != 0 && DocRowCount == 1)
            {
                decimal difference = Math.Abs(totalAmount - amount);

                if (difference < 0.1m)
                {
                    totalAmount_ = totalAmount;
                }
                else
                {
                    totalAmount_ = amount;
                }
            }
            else
            {
                totalAmount_ = amount;
            }

            return totalAmount_;
        }

        /// <summary>
        /// Uses the same rule as ChooseAmountOrTotalAmount, applied to the taxable value: a taxable
        /// value of 50.00 with a total of 49.95 on a one-row document gives 49.95.
        /// </summary>
        public static decimal ChooseTaxableValueOrTotalTaxableValue(decimal taxableValue, decimal totalTaxableValue, decimal DocRowCount)
        {
            decimal totalTaxableValue_ = 0;

            if (totalTaxableValue != 0 && DocRowCount == 1)
            {
                decimal difference = Math.Abs(totalTaxableValue - taxableValue);

                if (difference < 0.1m)
                {
                    totalTaxableValue_ = totalTaxableValue;
                }
                else
                {
                    totalTaxableValue_ = taxableValue;
                }
            }
            else
            {
                totalTaxableValue_ = taxableValue;
            }

            return totalTaxableValue_;
        }

        /// <summary>
        /// Boolean.Parse accepts only "True" or "False", in any letter case, so text such as "1" or
        /// "yes" throws.
        /// </summary>
        public static bool ExtractBooleanFromDataRow(DataRow dr, string fieldName)
        {
            bool val = false;
            if (dr[fieldName] != null && dr[fieldName] != DBNull.Value && dr[fieldName].ToString().Trim() != "")
            {
                val = Boolean.Parse(dr[fieldName].ToString().Trim());
            }
            return val;
        }

        /// <summary>
        /// Missing values give null rather than 0, so callers can tell an absent value from zero.
        /// </summary>
        public static decimal? ExtractNullableDecimalFromDataRow(DataRow dr, string fieldName)
        {
            decimal? val = null;
            if (dr[fieldName] != null && dr[fieldName] != DBNull.Value && dr[fieldName].ToString().Trim() != "")
            {
                val = decimal.Parse(dr[fieldName].ToString().Trim());
            }
            return val;
        }

        /// <summary>
        /// The value comes back trimmed, and missing values give "".
        /// </summary>
        public static string ExtractStringFromDataRow(DataRow dr, string fieldName)
        {
            string val = "";
            if (dr[fieldName] != null && dr[fieldName] != DBNull.Value && dr[fieldName].ToString().Trim() != "")
            {
                val = dr[fieldName].ToString().Trim();
            }
            return val;
        }

        /// <summary>
        /// int.Parse rejects fractional text such as "1.5", which throws instead of being rounded.
        /// </summary>
        public static int ExtractInt32FromDataRow(DataRow dr, string fieldName)
        {
            int val = 0;
            if (dr[fieldName] != null && dr[fieldName] != DBNull.Value && dr[fieldName].ToString().Trim() != "")
            {
                val = int.Parse(dr[fieldName].ToString().Trim());
            }
            return val;
        }

        /// <summary>
        /// The interval passes when it is a single whole month: same year and month, starting on
        /// day 1 and ending on that month's last day. Otherwise it must be six months within one
        /// year, from day 1 to the day before the same date six months later. For example, the 1st
        /// of month 1 to the 30th of month 6 passes. The time of day is not compared.
        /// </summary>
        public static void CheckExportPeriodInterval(ref List<string> errList, string docName, DateTime intervalFrom, DateTime intervalTo)
        {
            if (intervalFrom.Year != intervalTo.Year || intervalFrom.Month != intervalTo.Month || intervalFrom.Day != 1 || intervalTo.Day != intervalFrom.AddMonths(1).AddDays(-1).Day)
            {
                if (intervalFrom.Year != intervalTo.Year || intervalFrom.Month + 5 != intervalTo.Month || intervalFrom.Day != 1 || intervalTo.Day != intervalFrom.AddMonths(6).AddDays(-1).Day)
                {
                    AddToErrList(ref errList, docName, "Pasirinktas netinkamas laikotarpis. Turi būti to paties mėnesio pirma ir paskutinė diena arba teikiant už pusmetį tuomet turi būti pusmečio pirma ir paskutinė diena");
                }
            }
        }

        /// <summary>
        /// Both bounds are inclusive. The message shows them as short dates in the current culture.
        /// </summary>
        public static void CheckDateTimeValidInteval(ref List<string> errList, string docName, string fieldName, DateTime value, DateTime minAllowedDate, DateTime maxAllowedDate)
        {
            if (value < minAllowedDate || value > maxAllowedDate)
                AddToErrList(ref errList, docName, "Netinkama '" + fieldName + "' - turi būti intervale [" + minAllowedDate.ToShortDateString() + ", " + maxAllowedDate.ToShortDateString() + "]");
        }

        /// <summary>
        /// A null value is treated as not entered and produces no error; otherwise the same
        /// inclusive check applies.
        /// </summary>
        public static void CheckDateTimeValidInteval(ref List<string> errList, string docName, string fieldName, DateTime? value, DateTime minAllowedDate, DateTime maxAllowedDate)
        {
            if (value != null)
                if (value < minAllowedDate || value > maxAllowedDate)
                    AddToErrList(ref errList, docName, "Netinkama '" + fieldName + "' - turi būti intervale [" + minAllowedDate.ToShortDateString() + ", " + maxAllowedDate.ToShortDateString() + "]");
        }

        /// <summary>
        /// registryType is compared without regard to case. For "PURCHASE", counterparts whose VAT
        /// number starts with "LT" or whose country is "LT" need no tax code. Every other case
        /// requires a non-empty tax code. VATRegistrationNumber and countryCode must be non-null.
        /// </summary>
        public static void CheckTaxCodeEntered(ref List<string> errList, string docName, string fieldName, string taxCode, decimal? taxPercentage, string registryType, string VATRegistrationNumber, string countryCode)
        {
            if (registryType.ToUpper() == "PURCHASE")
            {
                if (VATRegistrationNumber.Trim().StartsWith("LT") ||
                    countryCode.Trim() == "LT")
                {
                    return;
                }

                if (taxCode == null || taxCode == "")
                    AddToErrList(ref errList, docName, "Nenurodyta '" + fieldName + "', kada nurodyti būtina");
            }
            else
            {
                if (taxCode == null || taxCode == "")
                    AddToErrList(ref errList, docName, "Nenurodyta '" + fieldName + "', kada nurodyti būtina");
            }
        }
    }
}
