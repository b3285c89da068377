/*
 * Turns enum values into localized text by looking them up by name among the static string
 * properties of a resource class, then formatting the text with the current culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace DatabaseMaintenance
{
	public class EnumTranslator<TResource, TEnum>
		where TResource : class
		where TEnum : notnull
	{
		private readonly Dictionary<string, string> strings;
		private readonly string resourcePrefix;

		public EnumTranslator(string? resourcePrefix = null)
		{
			this.resourcePrefix = resourcePrefix ?? string.Empty;
			strings = new Dictionary<string, string>();

			// The static string properties, public and non-public, are read once here, so later
			// lookups are dictionary hits keyed by property name.
			var properties = typeof(TResource).GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(property => property.PropertyType == typeof(string));

			foreach (var property in properties)
			{
				strings.Add(property.Name, ((string?)property.GetValue(null))!);
			}
		}

		public string Translate(TEnum progress, params object[] parameters)
		{
			return string.Format(CultureInfo.CurrentCulture, GetFormat(progress), parameters);
		}

		public string? GetFormat(TEnum enumValue)
		{
			string resourceName = GetResourceName(enumValue);
			return strings.TryGetValue(resourceName, out string? resource) ?
				resource :
				null;
		}

		public string GetResourceName(TEnum enumValue)
		{
			// With prefix "Progress_" and value Started the key is "Progress_Started"; with no
			// prefix it is just the enum name.
			return resourcePrefix + Enum.GetName(typeof(TEnum), enumValue);
		}
	}
}
