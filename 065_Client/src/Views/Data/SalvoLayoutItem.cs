/*
 * Layout item for a salvo entry: a view frame shown for a dwell time, with an optional Preset
 * whose name and token are exposed as null when no preset is set. Cloning takes two steps.
 * CreateInstanceForClone builds a bare item from id, version, server and ownership, then DeepCopy
 * copies the dwell time and preset onto it. The preset object is shared by reference between the
 * original and the clone.
 */
using System;
using Client.Common;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Cameras.ViewSettings;

namespace Client.Views.Data
{
    public class SalvoLayoutItem : LayoutItem
    {
        public SalvoLayoutItem(int? id, int? version, ServerId serverId, bool viewIsOwned)
            : base(id, version, serverId, viewIsOwned)
        {
        }

        public SalvoLayoutItem(ViewFrame viewFrame, bool viewIsOwned, int dwellTime)
            : base(viewFrame, viewIsOwned)
        {
            DwellTime = dwellTime;
        }

        public SalvoLayoutItem(ViewFrame viewFrame, bool viewIsOwned, int dwellTime, Preset preset)
            : base(viewFrame, viewIsOwned)
        {
            DwellTime = dwellTime;
            Preset = preset;
        }

        public int DwellTime
        {
            get { return Get<int>("DwellTime"); }
            set { Set(value, "DwellTime"); }
        }

        public Preset Preset
        {
            get { return Get<Preset>("Preset"); }
            set { Set(value, "Preset"); }
        }

        public string PresetName
        {
            get { return Preset?.Name; }
        }
        
        public string PresetToken
        {
            get { return Preset?.Token; }
        }

        public override LayoutItem CreateInstanceForClone()
        {
            return new SalvoLayoutItem(Id, Version, ServerId, ViewIsOwned);
        }

        public override void DeepCopy(LayoutItem clone)
        {
            // The cast throws if the clone is not a SalvoLayoutItem, so pass the object that
            // CreateInstanceForClone returned.
            SalvoLayoutItem salvoLayoutItem = (SalvoLayoutItem)clone;
            salvoLayoutItem.DwellTime = DwellTime;
            salvoLayoutItem.Preset = Preset;
        }

        protected override bool UpdateObject(DatabaseModel model, object parameter)
        {
            SalvoLayoutItem salvoLayoutItem = (SalvoLayoutItem)model;
            // Only the base comparison decides the returned flag. Dwell time and preset are
            // copied, but a change to them does not set changed.
            bool changed = base.UpdateObject(salvoLayoutItem, parameter);
            DwellTime = salvoLayoutItem.DwellTime;
            Preset = salvoLayoutItem.Preset;

            return changed;
        }
    }
}
