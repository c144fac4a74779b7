using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Favourite
{
    public class KeyValue
    {
        public KeyValue()
        {
        }

        public KeyValue(string p0, string p1)
        {
            Key = p0;
            Value = p1;
        }

        public string Key { get; set; }
        public string Value { get; set; }

    }
}
