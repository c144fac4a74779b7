/*
 * Enum with no named members; values arise only from casts or default.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public enum EntityType
    {

    }
}
