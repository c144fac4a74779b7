/*
 * Holds the editable fields of a language, namely its ID, name, description, creator and status,
 * without the audit dates that LanguageVMEntity adds.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.Language
{
    public class LanguageDetail
    {
        public int LanguageID { get; set; }
        public string LanguageName { get; set; }
        public string LanguageDescription { get; set; }
        public int CreatedBy { get; set; }
        public int Status { get; set; }
    }
}
