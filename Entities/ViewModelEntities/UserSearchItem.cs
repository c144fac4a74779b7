/*
 * Search and paging input for users: user name, first and last name and email strings, SortBy and
 * SortOrder, page index and size, plus a user id, a DocID and an AssetType string.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities
{
    public class UserSearchItem
    {
        public int PageSize { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public int PageIndex { get; set; }
        public int UserId { get; set; }
        public int DocID { get; set; }
        public string AssetType { get; set; }
    }
}
