/*
 * Read-only burn settings beyond the base settings: overburn switch and sector count, recording
 * memory cache, and CD and DVD speeds per drive identifier.
 */
using Sonic.PluginFramework;

namespace Valletra.RCPlugin.RcBurnSupport
{
    public interface IReadOnlyBurnSettings : IReadOnlySettings
    {
        bool OverBurn
        {
            get;
        }

        int OverBurnSectors
        {
            get;
        }

        int RecordMemCache
        {
            get;
        }

        int GetRecordSpeedCD(string driveLetter);

        int GetRecordSpeedDVD(string driveLetter);
    }
}
