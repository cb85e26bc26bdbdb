/*
 * Carries the inputs for building one XML document: a file name, the selected documents as ID and
 * table-name pairs, and a data type string.
 */
using System.Collections.Generic;

namespace Pragma_iMAS.Common
{
    public class FormXmlDocumentArgs
    {
        public string FileName { get; set; }
        public List<DocID_TableName> IDs { get; set; }
        public string DataTypeString { get; set; }
        /// <summary>
        /// Not set by the constructor, so it stays 0 until a caller assigns it.
        /// </summary>
        public int CompanyBranchID { get; set; }
        public FormXmlDocumentArgs(string fileName, List<DocID_TableName> ids, string dataTypeString)
        {
            FileName = fileName;
            IDs = ids;
            DataTypeString = dataTypeString;
        }
    }
    /// <summary>
    /// One selected document: its ID plus the name of the table that ID belongs to.
    /// </summary>
    public class DocID_TableName
    {
        public long DocID { get; set; }
        public string TableName { get; set; }
    }
}
