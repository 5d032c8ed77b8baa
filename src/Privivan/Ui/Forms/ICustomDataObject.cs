using System;
using IComDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// A data object that carries data in named formats, each read and written through a data
    /// object format serializer and kept for the scopes it was set for.
    /// </summary>
    public interface ICustomDataObject : System.Windows.Forms.IDataObject, IPinneableObject, IDisposable
    {
        /// <summary>Where the data object came from.</summary>
        ECustomDataObjectSource Source { get; }

        /// <summary>Whether data of the format is present in one of the scopes.</summary>
        bool GetDataPresent(string strFormat, ECustomDataObjectScope intScope = ECustomDataObjectScope.All);

        /// <summary>Whether data of the format that the serializer can read is present in one of the scopes.</summary>
        bool GetDataPresent(string strFormat, IDataObjectFormatSerializer objSerializer, ECustomDataObjectScope intScope = ECustomDataObjectScope.All);

        /// <summary>The formats present in the scopes.</summary>
        string[] GetFormats(ECustomDataObjectScope intScope = ECustomDataObjectScope.All);

        /// <summary>Sets the data of the format, written by the serializer, for the scopes.</summary>
        void SetData(string strFormat, object objData, IDataObjectFormatSerializer objSerializer, bool bShouldDispose = false, ECustomDataObjectScope intScope = ECustomDataObjectScope.All);

        /// <summary>Reads the data of the format through the serializer.</summary>
        bool TryGetData(string strFormat, IDataObjectFormatSerializer objSerializer, out object objOutData);

        /// <summary>The COM data object the data is exchanged through.</summary>
        IComDataObject GetIComDataObject();

        /// <summary>The store that holds the data.</summary>
        IDataStore GetDataStore();

        /// <summary>Whether the COM side lets data be extracted asynchronously.</summary>
        bool SupportsRemoteAsyncOperation { get; }

        /// <summary>Whether asynchronous extraction is enabled.</summary>
        bool IsAsyncEnabled { get; }

        /// <summary>Starts an asynchronous extraction on the COM side; disposing the result ends it.</summary>
        IDisposable BeginRemoteAsyncOperation();

        /// <summary>A state value kept under the name.</summary>
        bool TryGetCustomState(string strName, out object objOutState);

        /// <summary>Keeps the state value under the name.</summary>
        void SetCustomState(string strName, object objState);
    }
}
