/*
 * A resource dictionary that loads each source only once per process. The first instance with a
 * given URI loads it and registers itself in a static cache; later instances merge that first
 * instance instead of loading the source again.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Telvonex.UI.Components;

/// <summary>
/// Allows sharing of <see cref="ResourceDictionary"/> instances.
/// </summary>
public sealed class SharedResourceDictionary : ResourceDictionary
{
	internal static readonly Dictionary<string, ResourceDictionary> SharedResources = new();

	private Uri source;
	public Uri Source
	{
		get => source;
		set
		{
			if (value == null || string.IsNullOrWhiteSpace(value.OriginalString))
			{
				throw new ArgumentException("Must be set to valid uri");
			}

			source = new Uri(value.OriginalString, UriKind.RelativeOrAbsolute);

			lock (((System.Collections.ICollection)SharedResources).SyncRoot)
			{
				// Keys are upper-cased original strings, so URIs that differ only in letter case
				// share one cache entry.
				var uriString = value.OriginalString.ToUpperInvariant();
				if (!SharedResources.ContainsKey(uriString))
				{
					base.Source = source;
					SharedResources.Add(uriString, this);
				}
				else
				{
					MergedDictionaries.Add(SharedResources[uriString]);
				}
			}
		}
	}
}
