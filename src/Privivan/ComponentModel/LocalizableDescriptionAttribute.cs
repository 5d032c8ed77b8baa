using System;
using System.ComponentModel;
using System.Resources;

using Privivan.Resource;

namespace Privivan.ComponentModel {
    /// <summary>
    /// This attribute provides localization descriptions.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.All, // valid on all targets
        AllowMultiple = false, // first occurrance counts...
        Inherited = true       // definately inherited!
    )]
    public sealed class LocalizableDescriptionAttribute : DescriptionAttribute {

        #region Fields ------------------------------------------------------
        private bool m_bIsReplaced;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizableDescriptionAttribute" /> class.
        /// </summary>
        /// <param name="objResourceType">Resource type.</param>
        /// <param name="strDescriptionResourceName">Name of the display name resource.</param>
        public LocalizableDescriptionAttribute(
            Type objResourceType,
            string strDescriptionResourceName
            )
            : base(strDescriptionResourceName) {
            this.ResourceTypeName = objResourceType.AssemblyQualifiedName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizableDescriptionAttribute" /> class.
        /// </summary>
        /// <param name="strResourceTypeName">Name of the resource type.</param>
        /// <param name="strDescriptionResourceName">Name of the display name resource.</param>
        public LocalizableDescriptionAttribute(
            string strResourceTypeName,
            string strDescriptionResourceName
            )
            : base(strDescriptionResourceName) {
            this.ResourceTypeName = strResourceTypeName;
        }

        /// <summary>
        /// Name of the resource type this attribute is replaced runtime
        /// </summary>
        public string ResourceTypeName {
            get;
            private set;
        }

        /// <summary>
        /// The resource key is replaced by the localized text on first read and cached from then
        /// on.
        /// </summary>
        public override string Description {
            get {
                if (!m_bIsReplaced) {
                    // The flag is set before the lookup, so a failed lookup is not retried and the
                    // key stays as the description.
                    m_bIsReplaced = true;

                    // The type name is resolved case-insensitively and throws if it cannot be
                    // found.
                    Type objResourceType = Type.GetType(ResourceTypeName, true, true);
                    ResourceManager objResourceManager = UIResourceManager.Current[objResourceType];
                    // At this point the getter returns the raw resource key, because the flag is
                    // already set; that key is used for the lookup.
                    DescriptionValue = objResourceManager.GetString(this.Description);
                }
                return base.Description;
            }
        }

    }

}
