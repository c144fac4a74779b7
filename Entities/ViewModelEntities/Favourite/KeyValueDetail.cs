/*
 * A key and value pair with a third string, Detail; it can be created empty and filled later, or
 * given all three through the constructor in key, value, detail order.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Favourite
{
    public class KeyValueDetail
    {
        public KeyValueDetail()
        {
        }

        public KeyValueDetail(string key, string value, string detail)
        {
            Key = key;
            Value = value;
            Detail = detail;
        }

        public string Key { get; set; }
        public string Value { get; set; }
        public string Detail { get; set; }

    }
}
