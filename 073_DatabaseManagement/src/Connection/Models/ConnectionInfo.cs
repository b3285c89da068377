/*
 * Connection details stored as JSON; Copy builds a new object with a copied superuser and user
 * list, so edits to the copy leave the original alone, and null members stay null.
 */
using System.Collections.Generic;
using System.Linq;

namespace DatabaseManagement.Connection.Models;

public class ConnectionInfo
{
    public string Host { get; set; }
    public int Port { get; set; }
    public Superuser Superuser { get; set; }
    public IList<User> Users { get; set; }

    public ConnectionInfo Copy()
    {
        return new ConnectionInfo
        {
            Host = Host,
            Port = Port,
            Superuser = Superuser?.Copy<Superuser>(),
            Users = Users?.Select(x => x.Copy<User>()).ToList(),
        };
    }
}
