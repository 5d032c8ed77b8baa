using Privivan;
using Privivan.ComponentModel;
using Privivan.Drawing;
using Privivan.Globalization;
using Privivan.Ui;
using Privivan.Ui.Forms;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Belribex.ImagePrint.Client.Data;

/// <summary>
/// Wraps a scale unit manager and a culture manager taken from the given provider as three
/// browsable display settings. Each change goes through a command object, and PropertyChanged is
/// raised after it. Save and Load persist the values under fixed registry names.
/// </summary>
public class BritetecAppSettings : DisposableObject, INotifyPropertyChanged, IServiceProvider
{
    #region Fields...

    /// <summary>
    ///   Service provider.
    /// </summary>
    private IServiceProvider m_objServiceProvider;

    /// <summary>
    ///   Measurement unit manager.
    /// </summary>
    private IScaleUnitManager m_objScaleUnitManager;

    /// <summary>
    ///   User interface culture manager.
    /// </summary>
    private ICultureManager m_objCultureManager;

    #endregion

    #region PropertyChanged...

    /// <summary>
    ///  Event that is raised when a property has changed.
    /// </summary>
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region Init / Exit...

    public BritetecAppSettings(IServiceProvider objServiceProvider)
    {
        // Only the provider is stored here; the two managers are resolved later, on first use.
        m_objServiceProvider = objServiceProvider;
    }

    #endregion

    #region Public properties...

    /// <summary>
    /// This and the two manager properties are hidden from property browsing, so only the three
    /// display settings are listed.
    /// </summary>
    [Browsable(false)]
    public IServiceProvider ServiceProvider => m_objServiceProvider;

    /// <summary>
    /// The ??= resolves the manager from the provider on first read and reuses the cached instance
    /// afterwards; CultureManager below works the same way.
    /// </summary>
    [Browsable(false)]
    public IScaleUnitManager ScaleUnitManager => m_objScaleUnitManager ??= ScaleUnitManagerUtility.GetRequiredScaleUnitManager(ServiceProvider);

    [Browsable(false)]
    public ICultureManager CultureManager => m_objCultureManager ??= CultureManagerUtility.GetRequiredCultureManager(ServiceProvider);

    /// <summary>
    ///   Gets or sets the unit of measurement.
    /// </summary>
    [Category(@"Display")]
    [DisplayName(@"Unit of measurement")]
    [Description(@"Show measurements in the specified unit.")]
    [TypeConverter(typeof(FriendlyNameScaleUnitConverter))]
    [PropertyOrder(0)]
    public EScaleUnit DisplayUnit
    {
        get => ScaleUnitManager.DisplayUnit;
        set
        {
            // An equal value returns early, so no command runs and no event is raised.
            if (ScaleUnitManager.DisplayUnit != value)
            {
                // The setter never assigns directly. The new unit reaches the manager only through
                // the lambda handed to the command, which also receives the current unit as the
                // previous value and a label for the change.
                new ObjectPropertyChangedCommand<IScaleUnitManager, EScaleUnit>(ServiceProvider, ScaleUnitManager, static (objComponent, intNewUnit) => objComponent.DisplayUnit = intNewUnit, ScaleUnitManager.DisplayUnit, value, @"Change measurement unit").Execute();
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(DisplayUnit)));
            }
        }
    }

    /// <summary>
    ///   Gets or sets current culture in use.
    /// </summary>
    [Category(@"Display")]
    [DisplayName(@"Input language")]
    [Description(@"Current input language.")]
    [TypeConverter(typeof(CultureManagerCultureInfoConverter))]
    [PropertyOrder(1)]
    public CultureInfo CurrentCulture
    {
        get => CultureManager.CurrentCulture;
        set
        {
            // The check is by reference, so assigning a distinct CultureInfo instance for the same
            // culture as the current one still runs the command and raises the event.
            if (!ReferenceEquals(CultureManager.CurrentCulture, value))
            {
                new ObjectPropertyChangedCommand<ICultureManager, CultureInfo>(ServiceProvider, CultureManager, static (objComponent, objNewCulture) => objComponent.CurrentCulture = objNewCulture, CultureManager.CurrentCulture, value, @"Change input language").Execute();
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CurrentCulture)));
            }
        }
    }

    /// <summary>
    ///   Gets or sets current UI culture in use.
    /// </summary>
    [Category(@"Display")]
    [DisplayName(@"User Interface language")]
    [Description("Current user interface language. \r\nThe application must be restarted for this change to take effect.")]
    [TypeConverter(typeof(CultureManagerCultureInfoConverter))]
    [PropertyOrder(2)]
    public CultureInfo CurrentUICulture
    {
        // Reads the current thread's UI culture, not the culture manager, so this value is
        // independent of CurrentCulture.
        get => CultureInfo.CurrentUICulture;
        set
        {
            if (!ReferenceEquals(CurrentUICulture, value))
            {
                // The lambda ignores its component argument and sets the thread's UI culture; this
                // object is passed only as the command's target.
                new ObjectPropertyChangedCommand<BritetecAppSettings, CultureInfo>(ServiceProvider, this, static (objComponent, objNewCulture) => CultureInfo.CurrentUICulture = objNewCulture, CultureInfo.CurrentUICulture, value, @"Change user interface language").Execute();
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CurrentUICulture)));
            }
        }
    }

    #endregion

    #region Public methods...

    /// <summary>
    ///   Raises the PropertyChanged event.
    /// </summary>
    protected void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        PropertyChanged?.Invoke(this, e);
    }

    #endregion

    #region IServiceProvider implementation...

    /// <summary>
    ///   Gets the service object of the specified type.
    /// </summary>
    public object GetService(Type objServiceType)
    {
        // Requests for the scale unit manager get the cached instance, so callers share the one
        // this object uses; every other type is forwarded to the wrapped provider.
        if (typeof(IScaleUnitManager) == objServiceType)
        {
            return ScaleUnitManager;
        }

        return ServiceProvider.GetService(objServiceType);
    }

    #endregion

    #region Save / Load methods...

    /// <summary>
    ///   Save.
    /// </summary>
    public void Save()
    {
        // These registry names must match the ones read back in Load.
        WindowsApplicationUtility.SaveDisplayUnitToRegistry(ScaleUnitManager, @"DisplayUnit");
        WindowsApplicationUtility.SaveCurrentCultureToRegistry(CultureManager, @"CurrentCulture");
        WindowsApplicationUtility.SaveCultureToRegistry(CultureInfo.CurrentUICulture, @"CurrentUICulture");
    }

    /// <summary>
    ///   Load.
    /// </summary>
    public void Load()
    {
        // Load writes straight to the managers and the thread culture, bypassing the setters, so
        // no command runs and no PropertyChanged is raised.
        WindowsApplicationUtility.LoadDisplayUnitFromRegistry(ScaleUnitManager, @"DisplayUnit");
        WindowsApplicationUtility.LoadCurrentCultureFromRegistry(CultureManager, @"CurrentCulture");
        // The manager's supported cultures are passed to the read; the thread's UI culture changes
        // only when the read reports success.
        if (WindowsApplicationUtility.TryLoadCultureFromRegistry(CultureManager.SupportedCultures, @"CurrentUICulture", out CultureInfo objCurrentUiCulture))
        {
            CultureInfo.CurrentUICulture = objCurrentUiCulture;
        }
    }

    #endregion

    #region Protected methods...

    /// <summary>
    ///   Called when object must be released from memory.
    /// </summary>
    protected override void Dispose(bool bIsDisposing)
    {
        // Only the first disposal clears the references; later calls go straight to the base.
        if (!IsDisposed)
        {
            if (bIsDisposing)
            {
                m_objScaleUnitManager = null;
                m_objCultureManager = null;
                m_objServiceProvider = null;
                // Dropping the delegate stops this object from holding its subscribers.
                PropertyChanged = null;
            }
        }
        base.Dispose(bIsDisposing);
    }

    #endregion
}
