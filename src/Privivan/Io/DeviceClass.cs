/*
 * Abstract base for a device class identified by a non-empty GUID, from which subclasses enumerate
 * devices through GetDevices. Equality, the == and != operators and the hash code all rest only on
 * that GUID, so instances of different subclasses with the same GUID compare equal.
 */
using System;

namespace Privivan.Io
{
    public abstract class DeviceClass : DisposableObject
    {
        Guid m_guidClassGuid = Guid.Empty;

        protected DeviceClass(Guid guidClassGuid)
        {
            // Rejecting an empty GUID means every instance holds a non-empty class GUID for
            // equality and hashing.
            if (guidClassGuid == Guid.Empty)
                throw new ArgumentNullException("guidClassGuid");

            m_guidClassGuid = guidClassGuid;
        }

        protected override void Dispose(bool bIsDisposing)
        {
            base.Dispose(bIsDisposing);
        }

        public Guid ClassGuid
        {
            get => m_guidClassGuid;
        }

        public override bool Equals(object obj)
        {
            DeviceClass objDevice = obj as DeviceClass;

            if (obj == null)
                return false;

            // An argument that is not a DeviceClass becomes null here, so the operator returns
            // false.
            return this == objDevice;
        }

        public override int GetHashCode()
        {
            return m_guidClassGuid.GetHashCode();
        }

        public static bool operator ==(DeviceClass objDevice1, DeviceClass objDevice2)
        {
            // Two nulls compare equal, a single null is unequal, and otherwise only the GUIDs are
            // compared.
            if (object.ReferenceEquals(objDevice1, objDevice2))
                return true;

            if (object.ReferenceEquals(objDevice1, null) || object.ReferenceEquals(objDevice2, null))
                return false;

            return object.Equals(objDevice1.m_guidClassGuid, objDevice2.m_guidClassGuid);
        }

        public static bool operator !=(DeviceClass objDevice1, DeviceClass objDevice2)
        {
            return !(objDevice1 == objDevice2);
        }

        public abstract DeviceCollection GetDevices();
    }
}
