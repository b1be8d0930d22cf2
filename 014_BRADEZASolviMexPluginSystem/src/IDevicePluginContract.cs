namespace BRADEZA.SolviMex.PluginSystem
{
    /// <summary>
    /// What the program calls on a device plug-in. Plug-ins export themselves under this type.
    /// It is no IDisposable: the loader disposes its container after creating the plug-ins, and
    /// the container would dispose them with it.
    /// </summary>
    public interface IDevicePluginContract
    {
        string DllName { get; }

        bool PossibleCloud { get; }

        string Title { get; }

        bool HasSettings { get; }

        bool Usable { get; set; }

        string GetWindowsTitleEx();

        void RefuseSettings();

        void SaveSettings();

        bool ShowMsg(bool d);

        void LoadFirmware();

        void OnSettingsActualized();

        void OnSettingsOpened();

        void OnSettingsClosed();
    }
}
