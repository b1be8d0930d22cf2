using System;

namespace MLogXPlugin.Model
{
    /// <summary>
    /// Store the name and login data of an provider
    /// </summary>
    public class Provider
    {
        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the name of the provider.
        /// </summary>
        /// <value>
        /// The name of the provider.
        /// </value>
        public string ProviderName { get; set; }

        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        /// <value>
        /// The user.
        /// </value>
        public string User { get; set; }

        #region Overrides

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object" /> is equal to the current <see cref="T:System.Object" />.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        public override bool Equals(object? obj)
        {
            // Equality depends only on ProviderName. Two providers with the same name but a
            // different user or password count as equal, for example in Contains or Remove.
            var p = obj as Provider;
            if ((p != null) &&
                (ProviderName == p.ProviderName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        public override int GetHashCode() => 
            ProviderName?.GetHashCode() ?? 0;
        #endregion Overrides
    }
}
