using System;

namespace Client.Common.UI.Controls.NaturalSorting
{
    /// <summary>
    /// A name that sorts the way Windows Explorer sorts file names: digits by their value ("Camera 2" before
    /// "Camera 10").
    /// </summary>
    public class ComparableName : IComparable
    {
        public ComparableName(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public int CompareTo(object obj)
        {
            if (!(obj is ComparableName other))
            {
                return 1;
            }

            return NativeMethods.StrCmpLogicalW(Name ?? string.Empty, other.Name ?? string.Empty);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
