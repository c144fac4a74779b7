/*
 * Data holder carrying a task id, business unit, country, department and document type ids, a
 * string FileDataID, image and raster image ids, an image name, a version string and an int Type.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class AutoPublishTaskEntity
    {
        public int TaskID { get; set; }
        public int BusinessUnitID { get; set; }
        public int CountryID { get; set; }
        public int DepartmentID { get; set; }
        public int DocumentTypeID { get; set; }
        public string FileDataID { get; set; }
        public int ImageID { get; set; }
        public string ImageName { get; set; }
        public int RasterImageID { get; set; }
        public string VersionNo { get; set; }
        public int Type { get; set; }
    }
}
