/*
 * Wraps a list of clsDocument entries; the list is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.FrontEndUser.Document
{
    public class DocumentItems
    {
        public List<Entities.ViewModelEntities.FrontEndUser.Document.clsDocument> lstDocumentNode { get; set; }
    }
}
