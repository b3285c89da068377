/*
 * Defines an immutable access-control door record (id, version, name, token) whose Clone builds a
 * new instance from the same four values.
 */
using System;

namespace Client.Configuration.Rules.RuleHandling.Data
{
    public class AccessControlDoor : ICloneable
    {
        public AccessControlDoor(int id, int version, string name, string token)
        {
            Id = id;
            Version = version;
            Name = name;
            Token = token;
        }

        public int Id { get; private set; }

        public int Version { get; private set; }

        public string Name { get; private set; }

        public string Token { get; private set; }

        public object Clone()
        {
            return new AccessControlDoor(Id, Version, Name, Token);
        }
    }
}
