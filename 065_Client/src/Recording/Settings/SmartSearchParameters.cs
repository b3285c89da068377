namespace Client.Recording.Settings
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Windows;

	/// <summary>
	/// Parameters used to create smart search data.
	/// </summary>
	[Serializable]
	public class SmartSearchParameters : ICloneable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SmartSearchParameters"/> class.
		/// </summary>
		public SmartSearchParameters()
		{
			// The list is created empty so that Clone and callers can add points without a null
			// check.
			this.Polygon = new List<Point>();
		}

		/// <summary>
		/// Gets or sets the sensitivity value.
		/// </summary>
		/// <value>The sensitivity parameter.</value>
		public double Sensitivity { get; set; }

		/// <summary>
		/// Gets or sets the polygon.
		/// </summary>
		/// <value>The polygon.</value>
		[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Can't serialize interface list.")]
		public List<Point> Polygon { get; set; }

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public object Clone()
		{
			var clone = new SmartSearchParameters();

			clone.Sensitivity = this.Sensitivity;
			// Each point is copied into a new list, so editing the clone's polygon never alters
			// the original.
			clone.Polygon.AddRange(this.Polygon.Select(point => new Point(point.X, point.Y)));

			return clone;
		}
	}
}
