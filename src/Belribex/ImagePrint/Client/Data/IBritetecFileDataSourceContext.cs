/*
 * Context handed to file objects during conversion. It gives access to services, the UI manager
 * and the document, and raises an event when loading completes.
 */
using System;
using Privivan.Ui;

namespace Belribex.ImagePrint.Client.Data;

public interface IBritetecFileDataSourceContext : IServiceProvider, IUIManagerProvider
{
    event EventHandler LoadCompleted;

    UIManager UIManager { get; }

    BritetecDocument Document { get; }
}
