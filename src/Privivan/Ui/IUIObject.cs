using System;
using System.ComponentModel;


namespace Privivan.Ui
{
    /// <summary>
    /// Objects that your user can have access.
    /// </summary>
    public interface IUIObject : INotifyPropertyChanging, INotifyPropertyChanged, IServiceProvider, IDisposable, ISupportInitialize, IUIManagerProvider
    {
        /// <summary>
        /// Gets or sets active site of the <see cref="IUIObject"/>.
        /// </summary>
        IUISite Site { get; set; }

        int SuspendTrackChanges();

        int ResumeTrackChanges();

        bool AllowTrackChanges { get; }

        bool AllowUndo { get; }

      /// <summary>
      /// Determine that own object destroyed
      /// </summary>
      bool IsDisposed { get; }

        void OnUserChanging(UIObject.UserChangingEventArgs e);

        void OnUserChanged(UIObject.UserChangedEventArgs e);

        /// <summary>
        /// Distinct from the PropertyChanging event inherited from INotifyPropertyChanging;
        /// handlers receive UIObjectChangingEventArgs.
        /// </summary>
        event UIObjectChangingEventHandler UIPropertyChanging;

        event UIObjectChangedEventHandler UIPropertyChanged;

        /// <summary>
        /// Uses the same delegate as IUIEditableObject, though IUIObject does not inherit that
        /// interface.
        /// </summary>
        event UIEditableObjectChangedEventHandler EditableObjectChanged;
   }
}
