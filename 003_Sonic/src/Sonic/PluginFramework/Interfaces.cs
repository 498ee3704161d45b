using System;
using System.Configuration;

namespace Sonic.PluginFramework
{
    /// <summary>
    /// A plug-in service that Service creates by class name, starts and stops.
    /// </summary>
    public interface IServicePlugin : IServiceProvider
    {
        bool Start();
        void Stop();
    }

    /// <summary>
    /// A plug-in whose settings the shell saves after its option pages were saved.
    /// </summary>
    public interface ISettingsProvider
    {
        ApplicationSettingsBase Settings { get; }
    }

    /// <summary>
    /// A plug-in that hands other plug-ins a read-only view of its settings.
    /// </summary>
    public interface IReadOnlySettingsProvider
    {
        IReadOnlySettings ReadOnlySettings { get; }
    }

    public interface IReadOnlySettings
    {
        object this[string property] { get; }
    }

    /// <summary>
    /// An option page that writes its controls back to the settings when the options are accepted.
    /// </summary>
    public interface ISettingsCallback
    {
        void OnSave();
    }

    public enum StartupKind
    {
        OnDemand
    }

    public enum CreateKind
    {
        OnlyOnce
    }
}
