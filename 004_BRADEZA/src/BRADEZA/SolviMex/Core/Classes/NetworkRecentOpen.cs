using System;

namespace BRADEZA.SolviMex.Core.Classes
{
    /// <summary>
    /// A network address the user has used with a product, with a text that tells what it is.
    /// </summary>
    [Serializable]
    public class NetworkRecentOpen
    {
        private readonly string product;

        /// <summary>
        /// A new, still empty entry of the list.
        /// </summary>
        public NetworkRecentOpen(string product)
            : this(product, string.Empty, "----Neues IP-Adresse----")
        {
        }

        public NetworkRecentOpen(string product, string path, string context)
        {
            this.product = product;
            Text = path;
            Context = context;
        }

        /// <summary>
        /// The address.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// What the address is.
        /// </summary>
        public string Context { get; set; }

        public override bool Equals(object obj)
        {
            return obj is NetworkRecentOpen other && other.product == product && other.Text == Text && other.Context == Context;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(product, Text, Context);
        }
    }
}
