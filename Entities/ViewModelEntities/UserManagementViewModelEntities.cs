/*
 * One user row: serial number, user name and id, first and last names, email, a numeric status
 * with its name, and IsAssigned and IsDraft held as ints, not bools.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities
{
    public class UserManagementViewModelEntities
    {
        public int SerialNumber { get; set; }
        public string UserName { get; set; }
        public int UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailID { get; set; }
        public int Status { get; set; }
        public string StatusName { get; set; }
        public int IsAssigned { get; set; }
        public int IsDraft { get; set; }
    }
}
