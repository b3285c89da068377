/*
 * View frame with no state of its own. DeepCopy copies nothing, and two label frames count as the
 * same when they are the same reference or share a Name, even with different Ids.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common;
using Client.Themes.Svg;

namespace Client.Views.Data
{
    public class LabelViewFrame : ViewFrame
    {
        public LabelViewFrame()
        {

        }
        public LabelViewFrame(int? id, int? version, ServerId serverId)
            : base(id, version, serverId)
        {
        }
        public override string IconTemplateKey => IconKeys.LabelIconTemplate;

        public override string TelemetryName => "Label";

        public override ViewFrame CreateInstanceForClone() => new LabelViewFrame(Id, Version, ServerId);

        public override void DeepCopy(ViewFrame clone)
        {
            //Nothing to do
        }

        /// <summary>
        /// Null, or any frame that is not a LabelViewFrame, fails the type test and returns false.
        /// </summary>
        public override bool IsSameViewFrame(ViewFrame viewFrame)
        {
            if (this == viewFrame) return true;

            if (viewFrame is not LabelViewFrame labelViewFrame)
                return false;

            return labelViewFrame.Name == Name;
        }

        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            var labelViewFrame = model as LabelViewFrame;

            return base.UpdateObject(labelViewFrame, parameter);
        }
    }
}
