/*
 * Names a view frame by an optional id and version, with a sentinel that stands for no view.
 */
namespace Client.Configuration.Devices.ExternalEventManagement
{
    using Telvonex.Core.Contracts;
    using Client.Properties;

    public class ViewFrameModel
    {
        public ViewFrameModel(int? id, string name, int? version)
        {
            // Name must not be null; id and version may be.
            Parameter.RequiresNotNull(name);
            this.Id = id;
            this.Name = name;
            this.Version = version;
        }

        public int? Id { get; }

        public string Name { get; }

        public int? Version { get; set; }

        /// <summary>
        /// Returns a new instance on each call, with null id and version and the localized no-view
        /// text as its name.
        /// </summary>
        public static ViewFrameModel Empty
        {
            get
            {
                return new ViewFrameModel(null, Resources.ExternalDataSource_NoViewName, null);
            }
        }
    }
}
