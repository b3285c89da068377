/*
 * Shared base for the mapped rows: an Id primary key, a creation time and an optional update time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Telvonex.Vehicle.Data.DataAccess.Model;

public abstract class EntityBase
{
    [Key] public long Id { get; set; }

    public DateTime Created { get; set; }

    public DateTime? Updated { get; set; }
}
