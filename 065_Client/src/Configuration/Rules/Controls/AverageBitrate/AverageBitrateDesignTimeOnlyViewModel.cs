/*
 * Design-time subclass that presets AverageBitrateStorage to 50 and AverageBitrateEnabled to true,
 * giving designers sample values.
 */
namespace Client.Configuration.Rules.Controls.AverageBitrate
{
    public class AverageBitrateDesignTimeOnlyViewModel : AverageBitrateViewModel
    {
        public AverageBitrateDesignTimeOnlyViewModel()
        {
            AverageBitrateStorage = 50;
            AverageBitrateEnabled = true;
        }
    }
}
