/*
 * Adds an integer id attribute to file objects and carries it to and from live objects that
 * implement IBritetecObjectWithId. On load, the id is also registered with the context's unique id
 * provider.
 */
using System;
using System.Xml.Serialization;
using Privivan;
using Privivan.Ui;

namespace Belribex.ImagePrint.Client.Data.File
{
    [Serializable]
    [XmlRoot(ElementName = "objectWithId", Namespace = Namespace)]
    [XmlType(TypeName = "objectWithId", Namespace = Namespace)]
    public abstract class BritetecFileObjectWithId : BritetecFileObject
    {
        [XmlAttribute(AttributeName = "id")]
        public int Id {get; set;}
        /// <summary>
        /// Follows the XmlSerializer Specified pattern: the id attribute is written only when ids
        /// are supported and IsValidId accepts the value.
        /// </summary>
        [XmlIgnore] public bool IdSpecified {get { return SupportsId && BritetecObjectWithId.IsValidId(Id); }}
        [XmlIgnore] protected virtual bool SupportsId => true;

        public override void ApplyFrom(IBritetecFileDataSourceContext objContext, object objObject)
        {
            base.ApplyFrom(objContext, objObject);
            if (SupportsId)
            {
                // The soft cast means a live object without an id leaves Id at its current value
                // instead of failing.
                IBritetecObjectWithId objWithId = objObject as IBritetecObjectWithId;
                if (objWithId != null)
                {
                    Id = objWithId.Id;
                }
            }
        }

        public override void ApplyTo(IBritetecFileDataSourceContext objContext, object objObject)
        {
            base.ApplyTo(objContext, objObject);
            if (SupportsId)
            {
                // Here the cast is hard, so when ids are supported the target must implement
                // IBritetecObjectWithId. The id is set on the object before it is registered with
                // the provider taken from the context.
                IBritetecObjectWithId objWithId = (IBritetecObjectWithId) objObject;
                IUniqueIdProvider objUniqueIdProvider = UniqueIdProviderUtility.GetUniqueIdProvider(objContext);
                objWithId.Id = Id;
                objUniqueIdProvider.RegisterUniqueId(Id, objWithId);
            }
        }
    }
}
