using System.Text;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.Properties.WZ;

namespace BRADEZA.SolviMex.Protocols.StxEtx
{
    public partial class StxEtxTelegramObject
    {
        /// <summary>
        /// The manufacturer number of a module information reply; empty for any other frame.
        /// </summary>
        public override string GetSerialNumber()
        {
            return InterpretedData.TryGetValue(Commands.AllModules + Commands.AllModules_ManufacturerNumber, out object number) ? number.ToString() : string.Empty;
        }

        /// <summary>
        /// The interpreted values, one "name: value" line each; byte values as hex ("03 6A").
        /// </summary>
        public override string OutputFormated()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in InterpretedData)
            {
                sb.AppendLine(string.Format("{0}: {1}", item.Key, item.Value is byte[] bytes ? bytes.ToHexString(false, true) : item.Value));
            }
            return sb.ToString();
        }
    }
}
