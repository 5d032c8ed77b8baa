namespace Belribex.ImagePrint.Client.Data;

/// <summary>
/// A data object with a unique id, which the file format stores and registers with the unique ID
/// provider when it is loaded.
/// </summary>
public interface IBritetecObjectWithId : IBritetecObject
{
    int Id { get; set; }
}
