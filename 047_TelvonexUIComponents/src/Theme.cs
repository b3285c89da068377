/*
 * An immutable value that names a theme and the URI of its resource dictionary, compared by name
 * and URI. The constructor rejects nulls, so only default(Theme) has null members; the debugger
 * shows it as Uninitialized and the hash code counts its nulls as zero.
 */
using System;
using System.Diagnostics;
using JetBrains.Annotations;

namespace Telvonex.UI.Components;

[DebuggerDisplay("{" + nameof(DebuggerDisplay) + ", nq}")]
public readonly struct Theme
	: IEquatable<Theme>
{
	public Theme([NotNull] string name, [NotNull] Uri uri)
	{
		this.Name = name ?? throw new ArgumentNullException(nameof(name));
		this.Uri = uri ?? throw new ArgumentNullException(nameof(uri));
	}

	public string Name { get; }

	public Uri Uri { get; }

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string DebuggerDisplay => !this.Equals(default) ? this.Name : "Uninitialized";

	public static bool operator ==(Theme left, Theme right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(Theme left, Theme right)
	{
		return !(left == right);
	}

	public override string ToString()
	{
		return this.Name;
	}

	public override bool Equals([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] object obj)
	{
		return obj is Theme theme && this.Equals(theme);
	}

	public bool Equals(Theme other)
	{
		// Names compare ordinally and case matters, so "light" and "Light" are different themes.
		return this.Name == other.Name && Equals(this.Uri, other.Uri);
	}

	public override int GetHashCode()
	{
		return ((this.Name != null ? StringComparer.Ordinal.GetHashCode(this.Name) : 0) * 397) ^ (this.Uri != null ? this.Uri.GetHashCode() : 0);
	}
}
