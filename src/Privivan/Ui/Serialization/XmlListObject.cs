/*
 * Stores a list as an XML "lo" element whose items are tagged with a short element name for each
 * kind of value. Serialize turns each element of an IList into a value through the document's
 * SerializeValue and collects them in Items. Deserialize lets the base create the object and apply
 * its properties, records it as SourceObject, then adds each deserialized item. Items go into a
 * child collection view when the target provides one, otherwise through IList.Add; any other
 * target throws.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Privivan.Ui.Serialization
{
	[Serializable()]
	[XmlRoot (ElementName = "lo")]
	[XmlType (TypeName = "lo")]
	[XmlInclude (typeof (XmlArrayObject))]
	[DebuggerDisplay("{GetType().Name}, DataTypeIndex = {DataTypeIndex}, Properties.Count={Properties.Count}, Constructor={Constructor}, Items.Count={Items.Count}")]
	public class XmlListObject : XmlObject
	{
		#region Construction

		public XmlListObject()
		{
		}

		#endregion

		#region Items

		private XmlValueCollection m_objItems;
		[XmlArray (ElementName = "is")]
		[XmlArrayItem (ElementName = "s", Type = typeof (XmlObject))]
		[XmlArrayItem (ElementName = "a", Type = typeof (XmlArrayObject))]
		[XmlArrayItem (ElementName = "l", Type = typeof (XmlListObject))]
		[XmlArrayItem (ElementName = "z", Type = typeof (XmlSerializableObject))]
		[XmlArrayItem (ElementName = "i", Type = typeof (XmlImageObject))]
		[XmlArrayItem (ElementName = "p", Type = typeof (XmlPrimitiveValue))]
		[XmlArrayItem (ElementName = "o", Type = typeof (XmlObjectReference))]
		[XmlArrayItem (ElementName = "t", Type = typeof (XmlTypeReference))]
		public XmlValueCollection Items
		{
			get
			{
				// Created on first read, so a list with no items allocates nothing until used.
				if (m_objItems == null)
				{
					m_objItems = new XmlValueCollection ();
				}
				return m_objItems;
			}
		}

		/// <summary>
		/// Follows the XmlSerializer "Specified" pattern: when false, the items array is left out
		/// of the output.
		/// </summary>
		[XmlIgnore]
		public bool ItemsSpecified
		{
			// Reads the field rather than Items, so checking it never creates the collection.
			get {return ((m_objItems != null) && (m_objItems.Count > 0)); }
		}

		#endregion

		#region Serialization

		[XmlIgnore]
		public override bool ShouldWrite
		{
			// An object with nothing else to write is still written if it holds at least one item.
			get {return (base.ShouldWrite || ItemsSpecified); }
		}

		public static XmlListObject Serialize (
			XmlUIObjectDocument objDocument,
			IUISerializationContext objContext,
			IList objList)
		{
			XmlListObject xmlListObject = new XmlListObject ();
			for (int i = 0; i < objList.Count; i++)
			{
				// Order is kept: a source list [a, b] gives Items[0] for a and Items[1] for b, and
				// deserialization adds them back in that order.
				xmlListObject.Items.Add (objDocument.SerializeValue (objContext, null, EUISerializationVisibility.Visible, objList [i]));
			}
			return xmlListObject;
		}

		#endregion

		#region Deserialization

		public override object Deserialize (
			XmlUIObjectDocument objDocument,
			IUISerializationContext objContext,
			EUISerializationAssignment intMode)
		{
			// The base has already applied the properties; only the items are left to add.
			object objItem = base.Deserialize (objDocument, objContext, intMode);
			// Set before the items are read, so it is already in place while each item
			// deserializes.
			SourceObject = objItem;
			DeserializeListItems (objDocument, objContext, objItem);
			return objItem;
		}

		public void DeserializeListItems (XmlUIObjectDocument objDocument, IUISerializationContext objContext, object objList)
		{
			// With no items the target is not inspected, so even a non-list target passes without
			// error.
			if (ItemsSpecified)
			{
				AttributeCollection objAttributes = TypeDescriptor.GetAttributes (objList);

				UISerializableListAttribute objSerializableListAttribute = (UISerializableListAttribute) objAttributes [typeof (UISerializableListAttribute)];
				// Without the attribute, items are assigned ByValue.
				EUISerializationAssignment intListItemMode = (objSerializableListAttribute == null) ? EUISerializationAssignment.ByValue : objSerializableListAttribute.ItemAssignment;

				UIObject.IChildCollectionViewProvider objChildCollectionViewProvider = objList as UIObject.IChildCollectionViewProvider;
				if (objChildCollectionViewProvider != null)
				{
					// The view is disposed only after every item has been added.
					using (UIObject.IChildCollectionView objChildCollectionView = objChildCollectionViewProvider.CreateDefaultView (UIObject.EChildCollectionViewMode.All))
					{
						for (int i = 0; i < Items.Count; i++)
						{
							objChildCollectionView.Add (Items [i].Deserialize (objDocument, objContext, intListItemMode));
						}
					}
				}
				else
				{
					IList objListTarget = objList as IList;
					if (objListTarget != null)
					{
						for (int i = 0; i < Items.Count; i++)
						{
							objListTarget.Add (Items [i].Deserialize (objDocument, objContext, intListItemMode));
						}
					}
					else
					{
						throw new ArgumentException ("Invalid target list object of type '" + objList.GetType ().FullName + "'!");
					}
				}
			}
		}

		#endregion
	}
}
