/*
 * Describes one access-control point: a named, versioned, tokenized entry on a door, with a
 * direction. DisplayName works out the text shown for the point from its own name, its direction
 * and its door's name.
 */
using WindowsClientApi.AccessControl;
using System.Globalization;

namespace Client.Configuration.Rules.RuleHandling.Data
{
    public class AccessControlPoint
    {
        public AccessControlPoint(int id, int version, string name, string token, AccessControlDoor door, AccessControlPointDirection direction)
        {
            Id = id;
            Version = version;
            Name = name;
            Token = token;
            Door = door;
            Direction = direction;
        }

        public int Id { get; }

        public int Version { get; }

        public string Name { get; }

        public string Token { get; }

        public AccessControlDoor Door { get; }

        public AccessControlPointDirection Direction { get; }

        /// <summary>
        /// Order of fallbacks: the point's own name if it has visible text; otherwise door name
        /// plus localized direction, e.g. "Lobby (In)"; otherwise the bare door name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Name))
                {
                    return Name;
                }

                string direction = GetDirection();
                if (!string.IsNullOrWhiteSpace(direction))
                {
                    return string.Format(CultureInfo.CurrentCulture, "{0} ({1})", Door.Name, direction);
                }

                return Door.Name;
            }
        }

        /// <summary>
        /// The new point refers to the same Door object as this one, because the door reference
        /// itself is passed on.
        /// </summary>
        public AccessControlPoint Clone()
        {
            return new AccessControlPoint(Id, Version, Name, Token, Door, Direction);
        }

        private string GetDirection()
        {
            switch (Direction)
            {
                case AccessControlPointDirection.In:
                    return Properties.Resources.AccessPoints_Direction_In;

                case AccessControlPointDirection.Out:
                    return Properties.Resources.AccessPoints_Direction_Out;

                // Any direction other than In or Out gives an empty string, so DisplayName shows
                // only the door name.
                default:
                    return string.Empty;
            }
        }
    }
}
