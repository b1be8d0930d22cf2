/*
 * Builds one INI-style command line from a keyword and an optional value, ending with a CR LF
 * pair.
 */
using System;
using System.Linq;
using System.Text;

namespace BRADEZA.SolviMex.Core.Commands
{
    public class MLogXFormater
    {

        /// <summary>
        /// Formatiert die daten in iniformat.
        /// </summary>
        /// <param name="keyword">Name des Befehls</param>
        /// <param name="value">Wert</param>
        public string SendINIFormatedData(string keyword, string value = null)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                sb.Append(keyword);
                if (string.IsNullOrEmpty(value) == false)
                {
                    sb.Append("=");
                    sb.Append(value);
                }
                sb.Append("\r\n");
                return sb.ToString();
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                // Runs after ToString has produced the result, so clearing the builder does not
                // affect the returned string.
                sb.Clear();
                sb = null;
            }
        }

    }
}
