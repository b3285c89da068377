using Telvonex.ClientCommunication.Servers;

namespace Client.LiveView.Views.Data
{
    /// <summary>
    /// This class represents the data that is used to display cameras loaded from a file acting as a salvo.
    /// </summary>
    public class SalvoViewFrameDO : ContainerViewFrameDO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SalvoViewFrameDO"/> class.
        /// </summary>
        public SalvoViewFrameDO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SalvoViewFrameDO"/> class.
        /// </summary>
        /// <param name="id">Id of the object in the server database.</param>
        /// <param name="version">Version of the object in the server database.</param>
        /// <param name="serverId">Identity of the server where the object is stored.</param>
        public SalvoViewFrameDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }

        /// <summary>
        /// Creates an exact copy of this instance.
        /// </summary>
        /// <returns>An exact copy of this instance.</returns>
        public override object Clone()
        {
            // This type adds no data of its own. The inherited UpdateObject decides everything the
            // copy receives beyond its identity.
            SalvoViewFrameDO salvo = new(Id, Version, ServerId);

            salvo.UpdateObject(this);
            return salvo;
        }
    }
}
