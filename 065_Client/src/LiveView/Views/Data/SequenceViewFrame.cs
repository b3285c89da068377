namespace Client.LiveView.Views.Data
{
    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// Data object that holds information about a sequence view frame.
    /// </summary>
    public class SequenceViewFrame : ContainerViewFrame
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SequenceViewFrame"/> class.
        /// </summary>
        public SequenceViewFrame()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SequenceViewFrame"/> class.
        /// </summary>
        /// <param name="id">Id of the <see cref="SequenceViewFrame"/> object.</param>
        /// <param name="version">Version of the <see cref="SequenceViewFrame"/> object.</param>
        /// <param name="serverId">Server id for the server owning this <see cref="SequenceViewFrame"/>.</param>
        public SequenceViewFrame(int? id, int? version, ServerId serverId) : base(id, version, serverId)
        {
        }

        /// <summary>
        /// Creates a new <see cref="ViewFrame"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>A copy of the current instance.</returns>
        public override object Clone()
        {
            // Cloning relies on the inherited UpdateObject of ContainerViewFrame for the contents.
            var clone = new SequenceViewFrame(Id, Version, ServerId);
            clone.UpdateObject(this);
            return clone;
        }
    }
}
