/*
 * Carries a document id, a posted comment, the updater's id, and a unique and a physical file name
 * with an extension, all as plain settable values.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.FrontEndUser.Document
{
    public class DocumentViewModelEntity
    {
        public int DocumentID { get; set; }
        public string PostComment { get; set; }
        public int UpdatedBy { get; set; }
        public string UniqueCommentFileName { get; set; }
        public string PhysicalCommentFileName { get; set; }
        public string FileExtn { get; set; }
    }
}
