/*
 * Holds one language row with its name and description, int status, creation and update audit
 * fields, and an SRNo int whose value comes from the filling code.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.Language
{
    public class LanguageVMEntity
    {
        public int LanguageID { get; set; }
        public string LanguageName { get; set; }
        public string LanguageDescription { get; set; }
        public int Status { get; set; }
        public DateTime CreatedOn { get; set; }
        public int CreatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
        public int UpdatedBy { get; set; }
        public int SRNo { get; set; }
    }
}
