/*
 * Data holder for one file or image: names, extension, size as text, float Height and Width, int
 * original dimensions, ids, a version string and flags.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class FileInfoDomain
    {
        public string FileName { get; set; }
        public string Size { get; set; }
        public bool IsDefault { get; set; }
        public string FileExtension { get; set; }
        public float Height { get; set; }
        public float Width { get; set; }
        public int ImageCategory { get; set; }
        public string NewImageName { get; set; }
        public int ImageID { get; set; }
        public int OnlineImageID { get; set; }
        public string VersionNo { get; set; }
        public bool IsActive { get; set; }
        public string ImageName { get; set; }
        /// <summary>
        /// OriginalImageHeight and OriginalImageWidth are ints separate from the float Height and
        /// Width, so the stored and original sizes can differ.
        /// </summary>
        public int OriginalImageHeight { get; set; }
        public int OriginalImageWidth { get; set; }
        public string ImagePreFix { get; set; }
    }
}
