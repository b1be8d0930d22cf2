using System.Text;
using BRADEZA.SolviMex.Core.Classes;

namespace BRADEZA.SolviMex.Core
{
    /// <summary>
    /// A growing text that a view can bind: each <see cref="Append"/> tells the bindings of <see cref="Text"/>.
    /// </summary>
    public class BindableStringBuilder : NotifyBase
    {
        private readonly StringBuilder builder = new StringBuilder();

        /// <summary>
        /// The text appended so far.
        /// </summary>
        public string Text
        {
            get { return builder.ToString(); }
        }

        public BindableStringBuilder Append(string value)
        {
            builder.Append(value);
            NotifyPropertyChanged(nameof(Text));
            return this;
        }

        public override string ToString()
        {
            return builder.ToString();
        }
    }
}
