namespace Client.LiveView.Views.Data
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// View frame data used to display a HTML page.
    /// </summary>
    public class WebpageViewFrame : ViewFrame
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebpageViewFrame"/> class.
        /// </summary>
        public WebpageViewFrame()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebpageViewFrame"/> class.
        /// </summary>
        /// <param name="id">
        /// Id of the <see cref="WebpageViewFrame" /> object.
        /// </param>
        /// <param name="version">
        /// Version of the <see cref="WebpageViewFrame" /> object.
        /// </param>
        /// <param name="serverId">
        /// Server id for the server owning this <see cref="WebpageViewFrame" />.
        /// </param>
        public WebpageViewFrame(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
        }

        /// <summary>
        /// Gets or sets the uniform resource identifier.
        /// </summary>
        /// <remarks>
        /// Antipattern: Not sure how this can be of benefit. We are checking that the user
        /// enters a valid Url. There is no need to confirm that the URI is still valid when
        /// transferring it to the database.
        /// </remarks>
        /// <value>
        /// The uniform resource identifier.
        /// </value>
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "We are checking that the user enters a valid Url. There is no need to confirm that the URI is still valid when transfering it to the database.")]
        public string Uri
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Copies the supplied viewframe in to this object
        /// </summary>
        /// <returns>A copy of the current instance.</returns>
        public override object Clone()
        {
            var viewFrame = new WebpageViewFrame(Id, Version, ServerId);
            // Uri is set before UpdateObject, which sets it again from the same source.
            viewFrame.Uri = Uri;
            viewFrame.UpdateObject(this);
            return viewFrame;
        }

        /// <summary>
        /// A web page frame links to no other frames.
        /// </summary>
        internal override void Connect(ViewFrameList viewFrameList)
        {
        }

        /// <summary>
        /// Copies the supplied model into this object
        /// </summary>
        /// <param name="model">The model to get data from</param>
        /// <returns>True if any value has been updated</returns>
        protected override bool UpdateObject(Common.DatabaseModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            // Any other model type throws InvalidCastException.
            WebpageViewFrame webpageViewFrame = (WebpageViewFrame)model;
            var changed = base.UpdateObject(webpageViewFrame);

            changed |= Uri != webpageViewFrame.Uri;
            Uri = webpageViewFrame.Uri;

            return changed;
        }
    }
}
