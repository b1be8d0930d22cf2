using System;
using System.Runtime.CompilerServices;
using BRADEZA.SolviMex.Core.Classes;
using BRADEZA.SolviMex.Core.ResourceAccess;

namespace BRADEZA.SolviMex.Controls.WPF.BaseClasses
{
    /// <summary>
    /// Base of the view models: change notification and validation of <see cref="NotifyBase"/>, the texts of
    /// the view model and the dispose pattern. Uses no WPF type.
    /// </summary>
    public abstract class ViewModelBase : NotifyBase, IDisposable
    {
        /// <summary>
        /// The texts of the view model; each view model assigns its own.
        /// </summary>
        protected ResourceHandler rm;

        /// <summary>
        /// Tells the bindings that the property changed; without a name, the calling property.
        /// </summary>
        protected new void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            base.NotifyPropertyChanged(propertyName);
        }

        /// <summary>
        /// Validates the value of the property; without a name, of the calling property.
        /// </summary>
        protected new void ValidateProperty(object value, [CallerMemberName] string propertyName = "")
        {
            base.ValidateProperty(value, propertyName);
        }

        /// <summary>
        /// Whether the values of the view model are faulty; false unless a view model checks its values.
        /// </summary>
        public virtual bool ModelHasError()
        {
            return false;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// View models release their own resources here and call the base.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
