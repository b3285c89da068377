/*
 * A single view frame for a web page given by a URL string, serialized from the private url field
 * and read and written through Url. Both public constructors store the string as given; the
 * name-only form passes null for id and version.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    /// 
    /// </summary>
    [DataContract]
    public class WebpageViewFrameDto : SingleViewFrameDto
    {
        #region Member Variables
        
        /// <summary>
        /// Kept as a string rather than a Uri; nothing in this class parses or checks it, so any
        /// string, including null or empty, is stored.
        /// </summary>
        [DataMember]
        private string url;
        
        #endregion

        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="version"></param>
        /// <param name="name"></param>
        /// <param name="url"></param>
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "3#", Justification = "See Url-property below")]
        public WebpageViewFrameDto(int? id, int? version, string name, string url)
            : base(id, version, name)
        {
            this.url = url;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="url"></param>
        [SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "1#", Justification = "See Url-property below")]
        public WebpageViewFrameDto(string name, string url) : this(null, null, name, url)
        { }

        /// <summary>
        /// 
        /// </summary>
        private WebpageViewFrameDto()
        { }

        #endregion

        #region Properties
        /// <summary>
        /// Url used to link to configured website
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "We are checking that the user enters a valid Url. There is no need to confirm that the Url is still valid when transfering it to the database.")]
        public string Url
        {
            get { return url; }
            set { url = value; }
        }
        #endregion
    }
}
