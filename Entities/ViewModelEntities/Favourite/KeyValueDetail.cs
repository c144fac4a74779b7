using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Favourite
{
    public class KeyValueDetail
    {
        public KeyValueDetail()
        {
        }

        public KeyValueDetail(string p0, string p1, string p2)
        {
            Key = p0;
            Value = p1;
            Detail = p2;
        }

        public string Key { get; set; }
        public string Value { get; set; }
        public string Detail { get; set; }

    }
}
