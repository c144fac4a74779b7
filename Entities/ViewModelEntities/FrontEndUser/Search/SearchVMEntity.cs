/*
 * Data for one search entry: a string SearchID, a name, a status, creator and updater ids and
 * dates, a serial number, four integer ids and a keyword. SearchID is the only id held as a
 * string.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.FrontEndUser.Search
{
    public class SearchVMEntity
    {
        public string SearchID { get; set; }
        public string SearchName { get; set; }
        public int Status { get; set; }
        public DateTime CreatedOn { get; set; }
        public int CreatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
        public int UpdatedBy { get; set; }
        public int SRNo { get; set; }
        public int BUID { get; set; }
        public int CountryID { get; set; }
        public int DepartmentID { get; set; }
        public int DocumentTypeID { get; set; }
        public string Keyword { get; set; }
    }
}
