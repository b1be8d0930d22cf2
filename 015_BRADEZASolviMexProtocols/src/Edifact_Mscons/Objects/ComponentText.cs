/*
 * Holds one component of a segment as its text plus the separate data-element strings.
 */
using System.CodeDom.Compiler;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects
{
	public class ComponentText
	{
		public string Component { get; set; }
		public string[] DataElements { get; set; }
	}
}
