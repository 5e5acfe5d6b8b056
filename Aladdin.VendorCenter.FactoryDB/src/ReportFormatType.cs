/*
 * Pairs an inherited id with a report export file type; both are set only by the constructor, and
 * Type has no setter.
 */
using System;

namespace Aladdin.VendorCenter.FactoryDB
{
    public class ReportFormatType : DomainObject
    {

        readonly ReportExportFileTypes _type;

        public ReportExportFileTypes Type
        {
            get { return _type; }
        }

        public ReportFormatType(int id, ReportExportFileTypes type)
        {
            this._id = id;
            this._type = type;
        }
    }
}
