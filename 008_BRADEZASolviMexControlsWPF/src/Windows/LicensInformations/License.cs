using System;

namespace BRADEZA.SolviMex.Controls.WPF.Windows.LicensInformations
{
    public class License
    {
        public string Title
        {
            get;
            set;
        }

        public string Version
        {
            get;
            set;
        }

        public string Author
        {
            get;
            set;
        }

        public string Project
        {
            get;
            set;
        }

        /// <summary>
        /// The link form of the license is kept as a Uri, while LicenseFile is plain text.
        /// </summary>
        public Uri LicenseUrl
        {
            get;
            set;
        }

        public string LicenseFile
        {
            get;
            set;
        }

        public string Copyright
        {
            get;
            set;
        }
    }
}
