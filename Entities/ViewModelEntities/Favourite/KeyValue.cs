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
        }

    }
}
