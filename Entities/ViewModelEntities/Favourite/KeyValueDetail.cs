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
        }

    }
}
