/*
 * Holds a camera id with an ordered list of integers, and offers two ways to duplicate it: one
 * keeps the list's values, the other keeps only its length.
 */
using System.Collections.Generic;
using System.Linq;

namespace Client.Configuration.Rules.RuleHandling.Data
{
    public class ButtonCameraBindingUpdate
    {
        public ButtonCameraBindingUpdate()
        {
            OrderedButtonConfigurations = new List<int>();
        }

        public int CameraId { get; set; }

        public IList<int> OrderedButtonConfigurations { get; set; }

        public ButtonCameraBindingUpdate Clone()
        {
            // The list is rebuilt so that edits to the clone's list do not reach this instance's
            // list.
            return new ButtonCameraBindingUpdate
                   {
                       CameraId = this.CameraId,
                       OrderedButtonConfigurations = new List<int>(this.OrderedButtonConfigurations)
                   };
        }

        public ButtonCameraBindingUpdate Copy()
        {
            // Keeps the camera id and the list's length, but every entry becomes zero; for example
            // [5, 7, 9] becomes [0, 0, 0].
            return new ButtonCameraBindingUpdate
            {
                CameraId = this.CameraId,
                OrderedButtonConfigurations = new List<int>(from b in OrderedButtonConfigurations select 0)
            };
        }
    }
}
