/*
 * Holds a list of user rows with a Pagger that starts as a new instance, so only the list can be
 * null before being set.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities
{
    public class UserViewModel
    {
        public Entities.ViewModelEntities.Favourite.Pagger Pagger { get; set; } = new Entities.ViewModelEntities.Favourite.Pagger();
        public List<Entities.ViewModelEntities.UserManagementViewModelEntities> lstVMUsers { get; set; }
    }
}
