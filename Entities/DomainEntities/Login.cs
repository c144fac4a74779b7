/*
 * Data holder for a user's ids, names, format choice and group, with password text and right ids
 * as a string array that starts null.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class Login
    {
        public int UserID { get; set; }
        public int UserTypeId { get; set; }
        public string Password { get; set; }
        public int SelectedFormat { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string[] ApprightIds { get; set; }
        public int UserGroupId { get; set; }
    }
}
