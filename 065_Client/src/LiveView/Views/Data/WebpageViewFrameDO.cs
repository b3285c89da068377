using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Client.Common;

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// This class represents the data that is used to display a webpage.
    /// </summary>
    public class WebpageViewFrameDO : ViewFrameDO
    {
        /// <summary>
        /// Dependency property for the View Frame's Uri property.
        /// </summary>
        public static readonly DependencyProperty UriProperty = DependencyProperty.Register("Uri", typeof(string), typeof(WebpageViewFrameDO));

        /// <summary>
        /// Initializes a new instance of the <see cref="WebpageViewFrameDO"/> class.
        /// </summary>
        /// <param name="id">Id of the object in the server database.</param>
        /// <param name="version">Version of the object in the server database.</param>
        /// <param name="serverId">Identity of the server where the object is stored.</param>
        public WebpageViewFrameDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebpageViewFrameDO"/> class.
        /// </summary>
        public WebpageViewFrameDO()
        {
        }

        /// <summary>
        /// Gets or sets the Uri of the webpage.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "We are checking that the user enters a valid Url. There is no need to confirm that the URI is still valid when transfering it to the database.")]
        public string Uri
        {
            // The address is kept as plain text. Nothing in this class checks that it is a valid
            // URI.
            get => (string)GetValue(UriProperty);

            set => SetValue(UriProperty, value);
        }

        /// <summary>
        /// Creates an exact copy of this instance.
        /// </summary>
        /// <returns>An exact copy of this instance.</returns>
        public override object Clone()
        {
            WebpageViewFrameDO webpageViewFrame = new(Id, Version, ServerId);
            webpageViewFrame.Uri = Uri;
            webpageViewFrame.UpdateObject(this);

            return webpageViewFrame;
        }

        /// <summary>
        /// Connects the view frames that contains references to either another DO or itself.
        /// </summary>
        /// <param name="viewFrameDOList">The list of view frames to search.</param>
        internal override void Connect(ViewFrameDOList viewFrameDOList)
        {
            // Because this object is never containing any references to other DO's or containing itself, there is no need to connect anything.
        }

        /// <summary>
        /// Refreshes this instance with data from the object in parameter.
        /// </summary>
        /// <param name="dependencyObject">Object to copy properties from.</param>
        /// <returns>True if the View is modified.</returns>
        protected override bool UpdateObject(DbDo dependencyObject)
        {
            // A null source is rejected before the cast. A source of another type still throws
            // InvalidCastException at the cast.
            if (dependencyObject is null)
            {
                throw new ArgumentNullException("dependencyObject");
            }

            WebpageViewFrameDO webpageViewFrame = (WebpageViewFrameDO)dependencyObject;
            bool isModified = base.UpdateObject(webpageViewFrame);

            // The address is copied as it is, including null; a changed address counts as a change.
            isModified |= Uri != webpageViewFrame.Uri;
            Uri = webpageViewFrame.Uri;
            return isModified;
        }
    }
}
