/*
 * Base view-model for layout panels, where the subclass's ElementType keys every persisted layout
 * value. The visibility, pin, icon brush, width and height setters notify bindings and call
 * virtual hooks that by default write the value into the layout settings. Opacity, text and the
 * edit and delete flags only notify. The pin and unpin commands reuse the IsPin setter. The
 * generic subclass keeps one ObservableCollection for its whole life, refills it on the UI
 * dispatcher when List is assigned, and funnels every change into OnCollectionChanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Autofac;
using BLL.Abstract;
using BLL.Concrete;
using Common.Concrete;
using Common.Enums;
using Ozeki.VoIP;
using GUI.Properties;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows.Media;
using System.Windows.Input;

namespace GUI.ViewModel.ContainerViewModel
{
    public abstract class BaseContainerViewModel : ViewModelBase
    {
        private Brush _iconBrush;
        private bool _isPin;
        private int _position;
        private string _text;
        private int _width;

        private bool _canEdit;
        private bool _canDelete;


        public abstract ControlPanelElement ElementType { get; }

        /// <summary>
        /// Stored as text so it can hold "Auto" as well as a size; it only takes effect through
        /// DisplayHeight while the panel is pinned.
        /// </summary>
        private string _height = "Auto";
        private bool _isVisible = true;
        private double _opacity = 1;

        /// <summary>
        /// The settings helper is resolved first because every persisting hook below reads it
        /// whenever a setter runs.
        /// </summary>
        protected BaseContainerViewModel()
        {
            SettingsHelper = IoC.Instance.Resolve<ISettingsHelper>();
            PinCommand = new RelayCommand(OnPinCommand);
            UnPinCommand = new RelayCommand(OnUnPinCommand);
            EditCommand = new RelayCommand(OnEditCommand);
        }

        protected ISettingsHelper SettingsHelper { get; }

        public double Opacity
        {
            get { return _opacity; }
            set
            {
                _opacity = value;
                RaisePropertyChanged();
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged();
                OnIsVisibleChanged(value);
            }
        }

        public bool IsPin
        {
            get { return _isPin; }
            set
            {
                // The field is stored before the hook runs, so an override of OnIsPinChanged
                // already sees the new IsPin. IsPinOff and DisplayHeight are both derived from
                // _isPin, so they are notified as well.
                _isPin = value;
                OnIsPinChanged(_isPin);
                RaisePropertyChanged();
                RaisePropertyChanged("IsPinOff");
                RaisePropertyChanged(nameof(DisplayHeight));
            }
        }
        public bool IsPinOff
        {
            get { return !_isPin; }
            // Inverse view of IsPin for bindings: setting IsPinOff to true stores _isPin as false,
            // persists false and notifies the same three properties.
            set
            {
                _isPin = !value;
                OnIsPinChanged(_isPin);
                RaisePropertyChanged();
                RaisePropertyChanged("IsPin");
                RaisePropertyChanged(nameof(DisplayHeight));
            }
        }

        public bool CanEdit
        {
            get { return _canEdit; }
            set
            {
                _canEdit = value;
                RaisePropertyChanged();
            }
        }

        public int Width
        {
            get { return _width; }
            set
            {
                _width = value;
                RaisePropertyChanged();
                OnWidthChanged(value);
            }
        }

        public string Height
        {
            get { return _height; }
            set
            {
                _height = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(DisplayHeight));
                OnHeightChanged(value);
            }
        }

        /// <summary>
        /// Unpinned panels always report "Auto", so the stored height only applies while pinned.
        /// </summary>
        public string DisplayHeight
        {
            get
            {
                return IsPin ? _height : "Auto";
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                RaisePropertyChanged();
            }
        }

        public System.Windows.Media.Brush IconBrush
        {
            get { return _iconBrush; }
            set
            {
                _iconBrush = value;
                RaisePropertyChanged();
                OnIconBrushChanged(value);
            }
        }

        public ICommand PinCommand { get; private set; }

        public ICommand UnPinCommand { get; private set; }

        public ICommand EditCommand { get; }

        public bool CanDelete
        {
            get { return _canDelete; }
            set
            {
                _canDelete = value;
                RaisePropertyChanged();
            }
        }

        protected virtual void OnEditCommand()
        {

        }

        /// <summary>
        /// Persists under this panel's ElementType. No setter compares against the old value, so
        /// assigning the same value writes and notifies again.
        /// </summary>
        protected virtual void OnIsPinChanged(bool value)
        {
            SettingsHelper.Settings.LayoutSettings.SetIsPin(ElementType, value);
        }

        protected virtual void OnIsVisibleChanged(bool value)
        {
            SettingsHelper.Settings.LayoutSettings.SetVisible(ElementType, value);
        }

        protected virtual void OnIconBrushChanged(Brush value)
        {
            SettingsHelper.Settings.LayoutSettings.SetColor(ElementType, value);
        }

        protected virtual void OnWidthChanged(int value)
        {
            SettingsHelper.Settings.LayoutSettings.SetWidth(ElementType, value);
        }

        protected virtual void OnHeightChanged(string value)
        {
            SettingsHelper.Settings.LayoutSettings.SetHeight(ElementType, value);
        }

        /// <summary>
        /// Goes through IsPin rather than the field, so the value is persisted and all dependent
        /// properties are notified.
        /// </summary>
        private void OnPinCommand()
        {
            IsPin = true;
        }

        private void OnUnPinCommand()
        {
            IsPin = false;
        }
    }

    /// <summary>
    /// Adds a bound item collection whose instance never changes after construction, so bindings to
    /// List keep observing the same object.
    /// </summary>
    public abstract class BaseContainerViewModel<T> : BaseContainerViewModel
    {
        private ObservableCollection<T> _list;

        /// <summary>
        /// Runs after the base constructor; _list is still null here, so GetList builds the
        /// collection and subscribes the change handler.
        /// </summary>
        protected BaseContainerViewModel()
        {
            _list = GetList();
        }

        public ObservableCollection<T> List
        {
            get
            {
                return _list;
            }
            set
            {
                // Copies value's items into the existing collection instead of storing value
                // itself. Assigning three items fires the hook once for the Clear, three times for
                // the adds and once more below, five calls in all. A null value throws while its
                // items are enumerated.
                _list = GetList(value);
                RaisePropertyChanged();
                OnCollectionChanged();
            }
        }

        private ObservableCollection<T> GetList()
        {
            return GetList(Enumerable.Empty<T>());
        }

        private ObservableCollection<T> GetList(IEnumerable<T> items)
        {
            // Invoke runs the delegate synchronously on the UI thread, so bound controls see the
            // changes on their own thread, and a background caller waits until the refill is done.
            return System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (_list != null)
                {
                    _list.Clear();
                    foreach (var c in items)
                    {
                        _list.Add(c);
                    }
                    return _list;
                }
                var list = new ObservableCollection<T>(items);
                // The handler is subscribed only when the collection is first created; later
                // refills reuse this instance, so it is attached once.
                list.CollectionChanged += OnListCollectionChanged;
                return list;
            });
        }

        private void OnListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnCollectionChanged();
        }

        protected virtual void OnCollectionChanged()
        {

        }
    }
}
