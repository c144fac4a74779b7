/*
 * Carries a user's login name, personal and contact details, type, group, chosen date format,
 * status and audit IDs, together with a password string.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class User
    {
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address { get; set; }
        public string PhoneNo { get; set; }
        public string EmailID { get; set; }
        public int CreatedBy { get; set; }
        public int UserTypeId { get; set; }
        public string SelectedDateFormat { get; set; }
        public int UserGroupID { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// lstUsers nests further User objects inside a User, so one instance can also serve as a
        /// holder for a list of users; it is null until assigned.
        /// </summary>
        public List<Entities.DomainEntities.User> lstUsers { get; set; }
        public int SerialNumber { get; set; }
        public int UserID { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Status is an int, while StatusForEdit is a separate bool that is not derived from it.
        /// </summary>
        public bool StatusForEdit { get; set; }
        public string UserGroupName { get; set; }
        public int UserGroupType { get; set; }
        public int UpdatedBy { get; set; }
    }
}
