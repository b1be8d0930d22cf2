/*
 * Base for named field nodes; Name is fixed at construction to the runtime subclass's type name.
 */
using System.CodeDom.Compiler;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects
{
	public abstract class FieldElement : Node
	{
		private string name;
		public FieldElement()
		{
			this.name = this.GetType().Name;
		}
		public string Name
		{
			get
			{
				return name;
			}
		}

	}
}
