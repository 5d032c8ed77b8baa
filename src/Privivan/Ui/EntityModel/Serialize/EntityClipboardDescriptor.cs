using System;
using System.Xml.Serialization;

namespace Privivan.Ui.EntityModel.Serialize
{
	/// <summary>
	/// The root element of a clipboard payload; it extends a table snapshot with the identity of
	/// the source process so a paste can tell where the data came from.
	/// </summary>
	[Serializable, XmlRoot(ElementName = "Header")]
	[XmlInclude(typeof(EntityDescriptor))]
	[XmlInclude(typeof(EntityDescriptorCollection))]
	public class EntityClipboardDescriptor : EntityTableDescriptor
	{
		//--------------------------------------------------------------------------------------------------------------
		// constructors
		//--------------------------------------------------------------------------------------------------------------
		public EntityClipboardDescriptor()
		{
		}

		//--------------------------------------------------------------------------------------------------------------
		// properties
		//--------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Gets/Sets application name.
		/// </summary>
		public string ApplicationName { get; set; }

		/// <summary>
		/// Gets/Sets application unique id.
		/// </summary>
		public Guid ApplicationUniqueId { get; set; }

		/// <summary>
		/// Gets/Sets application process id.
		/// </summary>
		public int ProcessId { get; set; }

		/// <summary>
		/// Gets/Sets copy progress.
		/// </summary>
		public int CopyProgress { get; set; }

	}
}
