using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using Privivan.Ui.EntityModel.Serialize;
using Privivan.Ui.Forms;

namespace Privivan.Ui.EntityModel.Forms
{
	/// <summary>
	/// Copies entities to the clipboard as an XML snapshot of their writable values, and pastes
	/// such a snapshot as new entities into a view of the same table of the same application.
	/// </summary>
	public static class EntityClipboardUtility
	{
		/// <summary>
		/// The clipboard format of the entity snapshot.
		/// </summary>
		public const string ClipboardFormat = "Privivan.Ui.EntityModel.EntityClipboardDescriptor";

		private static readonly XmlSerializer s_objSerializer = new XmlSerializer(typeof(EntityClipboardDescriptor));

		/// <summary>
		/// Adds the snapshot of the view's entities to the data object, headed by the application
		/// and process it comes from.
		/// </summary>
		public static void CopyTo(CustomDataObject objDataObject, string strApplicationName, IEntityCollectionView objView)
		{
			EntityTable objTable = objView.EntityTable;
			// The table snapshot lists the records in the order of the table's items, so an
			// entity's index in the table is its index in the snapshot.
			EntityTableDescriptor objTableDescriptor = EntityStorageUtility.CreateEntityTableDescriptor(objTable);
			EntityClipboardDescriptor objDescriptor = new EntityClipboardDescriptor
			{
				EntityId = objTableDescriptor.EntityId,
				EntityName = objTableDescriptor.EntityName,
				IsProxy = objTableDescriptor.IsProxy,
				ApplicationName = strApplicationName,
				ApplicationUniqueId = ApplicationUtility.ApplicationId,
				ProcessId = Process.GetCurrentProcess().Id
			};
			IList objTableItems = objTable.Items;
			foreach (object objItem in (IList)objView)
			{
				int intIndex = objTableItems.IndexOf(objItem);
				if (intIndex >= 0)
				{
					objDescriptor.Entities.Add(objTableDescriptor.Entities[intIndex]);
				}
			}
			objDescriptor.CopyProgress = objDescriptor.Entities.Count;

			using (StringWriter objWriter = new StringWriter())
			{
				s_objSerializer.Serialize(objWriter, objDescriptor);
				objDataObject.SetData(ClipboardFormat, objWriter.ToString(), TextDataObjectFormatSerializer.Default);
			}
		}

		/// <summary>
		/// True when the clipboard holds entities of the given table copied by the given
		/// application.
		/// </summary>
		public static bool ContainsData(string strApplicationName, object objEntityId)
		{
			EntityClipboardDescriptor objDescriptor;
			return TryGetDescriptorInternal(strApplicationName, objEntityId, out objDescriptor);
		}

		/// <summary>
		/// Adds one new entity to the view for each entity on the clipboard and sets its plain
		/// values; links to other entities are not restored. Does nothing when the clipboard holds
		/// no entities of the view's table from this application.
		/// </summary>
		public static void PasteTo(string strApplicationName, IEntityCollectionView objView)
		{
			EntityTable objTable = objView.EntityTable;
			EntityClipboardDescriptor objDescriptor;
			if (TryGetDescriptorInternal(strApplicationName, objTable.EntityId, out objDescriptor) == false)
			{
				return;
			}

			IBindingList objList = objView;
			ICancelAddNew objCancelAddNew = objView as ICancelAddNew;
			for (int i = 0; i < objDescriptor.Entities.Count; i++)
			{
				EntityDescriptor objEntityDescriptor = objDescriptor.Entities[i];
				object objEntity = objList.AddNew();
				for (int j = 0; j < objEntityDescriptor.Properties.Count; j++)
				{
					EntityNormalPropertyDescriptor objValue = objEntityDescriptor.Properties[j] as EntityNormalPropertyDescriptor;
					EntityProperty objProperty;
					if (objValue != null && objTable.ChildProperties.TryGetValue(new ReferenceById(objValue.PropertyId), out objProperty))
					{
						objProperty.SetValue(objEntity, objValue.Value);
					}
				}
				if (objCancelAddNew != null)
				{
					objCancelAddNew.EndNew(objList.IndexOf(objEntity));
				}
			}
		}

		private static bool TryGetDescriptorInternal(string strApplicationName, object objEntityId, out EntityClipboardDescriptor objOutDescriptor)
		{
			objOutDescriptor = null;
			ICustomDataObject objDataObject;
			if (ClipboardUtility.TryGetDataObject(out objDataObject))
			{
				using (objDataObject)
				{
					object objData;
					if (objDataObject.TryGetData(ClipboardFormat, TextDataObjectFormatSerializer.Default, out objData) && objData is string)
					{
						using (StringReader objReader = new StringReader((string)objData))
						{
							objOutDescriptor = (EntityClipboardDescriptor)s_objSerializer.Deserialize(objReader);
						}
					}
				}
			}
			return objOutDescriptor != null
				&& string.Equals(objOutDescriptor.ApplicationName, strApplicationName, StringComparison.Ordinal)
				&& object.Equals(objOutDescriptor.EntityId, objEntityId);
		}
	}
}
