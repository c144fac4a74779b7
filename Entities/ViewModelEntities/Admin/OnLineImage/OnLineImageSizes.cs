/*
 * Describes one online image size entry scoped to a business unit and a country, with height and
 * width kept as strings and an image prefix. Every row also carries its RowNumber and an
 * OnlineImageCount.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.OnLineImage
{
    public class OnLineImageSizes
    {
        public int OnlineImageID { get; set; }
        public string Height { get; set; }
        public string Width { get; set; }
        public string ImgPrefix { get; set; }
        public int BUID { get; set; }
        public int CountryID { get; set; }
        public string BUName { get; set; }
        public string CountryName { get; set; }
        public int RowNumber { get; set; }
        public int OnlineImageCount { get; set; }
    }
}
