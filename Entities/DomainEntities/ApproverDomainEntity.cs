/*
 * Holds two lists of non-generic DictionaryEntry pairs, so keys and values are object-typed and
 * need casts when read.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class ApproverDomainEntity
    {
        public List<System.Collections.DictionaryEntry> lstAllApprovers { get; set; }
        public List<System.Collections.DictionaryEntry> lstSelectedApprovers { get; set; }
    }
}
