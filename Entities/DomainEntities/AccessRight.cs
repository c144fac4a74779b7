/*
 * Plain data holder for a user group's string id and name plus four int access flags, with no
 * validation or behaviour.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class AccessRight
    {
        public string UserGroupID { get; set; }
        public string UserGroupName { get; set; }
        public int IsComment { get; set; }
        public int IsRead { get; set; }
        public int IsDownload { get; set; }
        public int IsWrite { get; set; }
    }
}
