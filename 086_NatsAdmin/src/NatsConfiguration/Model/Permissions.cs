using System;
using System.Collections.Immutable;
using System.Collections.Generic;
using System.Linq;

namespace NatsAdmin.NatsConfiguration.Model
{
	/// <summary>
	/// Describes a set of allowed or denied actions.
	/// </summary>
	/// <param name="Allow">List of allowed actions.</param>
	/// <param name="Deny">List of denies actions.</param>
	/// <remarks>A positional constructor is used. This approach automatically generates an
	/// immutable record type with all the properties specified in the constructor parameters.</remarks>
	internal sealed record Permissions(IImmutableList<string> Allow, IImmutableList<string> Deny)
	{
		/// <summary>
		/// Replaces record equality, which would compare the list references rather than their
		/// contents.
		/// </summary>
		public bool Equals(Permissions other)
		{
			if (other is null)
			{
				return false;
			}

			// For the lists to be considered as equal, the contents and the order must be the same.
			return Allow.SequenceEqual(other.Allow) && Deny.SequenceEqual(other.Deny);
		}

		/// <summary>
		/// Must stay consistent with Equals: equal sequences give equal hashes. Note that Allow
		/// ["a"] with Deny [] hashes like Allow [] with Deny ["a"], which is allowed because Equals
		/// still tells them apart.
		/// </summary>
		public override int GetHashCode()
		{
			// Based on loop example from https://learn.microsoft.com/en-us/dotnet/api/system.hashcode.combine.
			HashCode hash = default;
			foreach (string item in Allow.Concat(Deny))
			{
				hash.Add(item);
			}
			return hash.ToHashCode();
		}
	}
}
