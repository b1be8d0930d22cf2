/*
 * Holds the tool's runtime state: the queue of pending tasks, the accumulated error messages, the
 * available COM ports, a serial, and the Key and Iv byte arrays. The constructor sets each of
 * these to an empty, non-null value.
 */
namespace Ml4c.Model
{
	using System.Collections.ObjectModel;
	using BRADEZA.SolviMex.Core;
	using BRADEZA.SolviMex.Core.Classes;

	public class ToolParameter: ModelBase
	{
		private ObservableCollection<string> comportList;
		private string serial;
		public ToolParameter()
		{
			this.serial = string.Empty;
			this.ErrorMessages = new BindableStringBuilder();
			this.ToDoTasks = new ObservableCollection<QueueItem>();
			ComportList = new ObservableCollection<string>();
			Key = new byte[] { };
			Iv = new byte[] { };
		}
		/// <summary>
		/// Only Serial and ComportList raise notifications. Replacing this collection,
		/// ErrorMessages, Key or Iv is not announced to bindings.
		/// </summary>
		public ObservableCollection<QueueItem> ToDoTasks
		{
			get; set;
		}

		public byte[] Iv { get; set; }
		public byte[] Key { get; set; }
		public BindableStringBuilder ErrorMessages { get; set; }


		public string Serial
		{
			get { return serial; }
			set
			{ 
				serial = value; 
				this.NotifyPropertyChanged("Serial");
			}
		}

		public ObservableCollection<string> ComportList
		{
			get { return comportList; }
			set { comportList = value; 
				this.NotifyPropertyChanged("ComportList");
			}
		}
	}
}
