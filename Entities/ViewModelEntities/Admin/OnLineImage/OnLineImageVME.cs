/*
 * Wraps a list of OnLineImageSizes, null until set, with country and business unit names and two
 * separate counts, TotalRecords and TotalCount.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.OnLineImage
{
    public class OnLineImageVME
    {
        public List<Entities.ViewModelEntities.Admin.OnLineImage.OnLineImageSizes> lstOnlineImageSizes { get; set; }
        public string CountryName { get; set; }
        public string BussinessUnit { get; set; }
        public int TotalRecords { get; set; }
        public int TotalCount { get; set; }
    }
}
