/*
 * Base tree node for parsed parts. It has an optional parent link that can be set later only
 * within the assembly, where null marks a root. It also has a Number, a Parsed flag and an empty
 * virtual EncryptCode hook for subclasses.
 */
using System.CodeDom.Compiler;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects
{
	public abstract class Node
	{
		private int number;
		private bool parsed;
		public Node()
		{
			this.Parent = null;
		}
		public Node(Node parent)
		{
			this.Parent = parent;
		}

		public int Number
		{
			get
			{
				return number;
			}

			set
			{
				number = value;
			}
		}

		public Node Parent
		{
			get;
			internal set;
		}

		#region Properties
		public bool Parsed
		{
			get
			{
				return this.parsed;
			}

			set
			{
				this.parsed = value;
			}
		}
		#endregion

		internal virtual void EncryptCode()
		{
		}
	}
}
