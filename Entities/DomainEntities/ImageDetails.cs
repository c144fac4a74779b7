/*
 * Data holder for one image: asset id and name, image id and name, extension, size, content type,
 * dimensions, thumbnail, category and int flags.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class ImageDetails
    {
        public string AssetID { get; set; }
        public string AssetName { get; set; }
        public int ImageID { get; set; }
        public string ImageName { get; set; }
        public string Extension { get; set; }
        public string ImageSize { get; set; }
        public string ContentType { get; set; }
        public int DefaultImageId { get; set; }
        /// <summary>
        /// Height and Width are strings here, unlike the numeric dimensions on FileInfoDomain, so
        /// they need parsing before arithmetic.
        /// </summary>
        public string Height { get; set; }
        public string Width { get; set; }
        public string ThumbnailImage { get; set; }
        public int ImageCategoryID { get; set; }
        public string ImageCategory { get; set; }
        public int Type { get; set; }
        public int PublicUrlCreated { get; set; }
    }
}
