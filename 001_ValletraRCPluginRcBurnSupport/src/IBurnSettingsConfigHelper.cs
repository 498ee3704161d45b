/*
 * Contract for applying stored burn settings to a recording task.
 */
using RCEngineLib;

namespace Valletra.RCPlugin.RcBurnSupport
{
    public interface IBurnSettingsConfigHelper
    {
        bool ConfigTaskWithSettings(IRecordDiscTaskPx task);
    }
}
