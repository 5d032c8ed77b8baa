using System;
using System.Runtime.InteropServices;

namespace Privivan
{
	/// <summary>
	/// Copies structures to and from their unmanaged memory layout.
	/// </summary>
	public static class MarshalUtility
	{
		/// <summary>
		/// Returns the bytes of the structure as <see cref="Marshal.StructureToPtr"/> lays it out, the
		/// form <see cref="Marshal.PtrToStructure(IntPtr, Type)"/> reads back; null for null. A type
		/// that can not be marshaled throws ArgumentException.
		/// </summary>
		public static byte[] StructToBytes(object objStruct)
		{
			if (objStruct == null)
			{
				return null;
			}

			int intSize = Marshal.SizeOf(objStruct);
			byte[] arrData = new byte[intSize];
			IntPtr objBuffer = Marshal.AllocHGlobal(intSize);

			try
			{
				Marshal.StructureToPtr(objStruct, objBuffer, false);
				try
				{
					Marshal.Copy(objBuffer, arrData, 0, intSize);
				}
				finally
				{
					// Frees what the layout points to (marshaled strings and the like).
					Marshal.DestroyStructure(objBuffer, objStruct.GetType());
				}
			}
			finally
			{
				Marshal.FreeHGlobal(objBuffer);
			}
			return arrData;
		}
	}
}
