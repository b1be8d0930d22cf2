/*
 * Abstract base for device plugins: derived classes supply the name, title, cloud and settings
 * flags, firmware loading and settings persistence, while the base adds a dispose flag and three
 * static settings events. Because the events are static, one subscription receives notifications
 * from every plugin instance, with the raising plugin passed as sender.
 */
using System;
using BRADEZA.SolviMex.Core.Classes;
using BRADEZA.SolviMex.Extensions;
using System.ComponentModel.Composition;

namespace BRADEZA.SolviMex.PluginSystem
{
    public abstract class BasicPluginContract : NotifyBase, IDevicePluginContract, IPartImportsSatisfiedNotification
    {
        public abstract string DllName { get; }

        public abstract bool PossibleCloud { get; }

        public abstract string Title { get; }

        public abstract bool HasSettings { get; }

        public abstract string GetWindowsTitleEx();
        public abstract void OnImportsSatisfied();
        public abstract void RefuseSettings();
        public abstract void SaveSettings();
        public abstract bool ShowMsg(bool d);
        public abstract bool Usable { get; set; }

        public abstract void LoadFirmware();

        public static event EventHandler<EventArgs> SettingsActualized;
        public static event EventHandler<EventArgs> SettingsOpened;
        public static event EventHandler<EventArgs> SettingsClosed;

        private bool disposed;
        public void Dispose(){
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only marks the instance as disposed, and repeated calls return early; overrides can add
        /// their own cleanup around this.
        /// </summary>
        protected virtual void Dispose(bool disposing){
            if(disposed){
                return;
            }
            disposed = true;
        }
        /// <summary>
        /// Raises the shared static event with this plugin as sender and null arguments.
        /// </summary>
        public virtual void OnSettingsActualized()
        {
            SettingsActualized.Raise(this, null);
        }

        public virtual void OnSettingsOpened()
        {
            SettingsOpened.Raise(this, null);
        }

        public virtual void OnSettingsClosed()
        {
            SettingsClosed.Raise(this, null);
        }
    }
}
