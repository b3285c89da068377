/*
 * A named link to an override schedule, built with an optional Id, no parent and an empty server
 * id. Clone passes Id and Name to the constructor and then copies Version; filtering looks only at
 * the name.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common;

namespace Client.Configuration.Schedules.Models
{
    public class LinkedOverrideModel : DatabaseModel, ICloneable, IFilterable
    {
        public LinkedOverrideModel(int? id, string name) : base(id, null, ServerId.Empty)
        {
            Name = name;
        }

        public string Name
        {
            get
            {
                return Get<string>("Name");
            }

            set
            {
                Set(value, "Name");
            }
        }

        public object Clone()
        {
            return new LinkedOverrideModel(Id, Name)
            {
                Version = Version
            };
        }

        public object[] GetFilterableObjects()
        {
            return new object[] { Name };
        }
    }
}
