/*
 * Accumulates one summary line per tax code. Each AddDoc call adds a document's taxable value and
 * amount to the running sums and counts the document.
 */
namespace Pragma_iMAS.Common
{
    public class ISAFTotalRow
    {
        public string TaxCode { get; set; }

        public int DocCount { get; set; }

        public decimal TaxableValue { get; set; }

        public decimal Amount { get; set; }

        public string RegisterType { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ISAFTotalRow()
        {
            this.TaxCode = "";
            this.DocCount = 0;
            this.TaxableValue = 0;
            this.Amount = 0;
            // Every new row starts with this register type and a blank tax code, until a caller
            // sets them.
            this.RegisterType = "Išrašomos";
        }

        /// <summary>
        /// method to add row
        /// </summary>
        public void AddDoc(decimal taxableValue, decimal amount)
        {
            this.TaxableValue += taxableValue;
            this.Amount += amount;
            this.DocCount++;
        }
    }
}
