/*
 * Raises property-change notices for bound views, always on the application dispatcher thread, and
 * asks WPF to re-query command availability when the property name starts with "Can" or "Is".
 * Setters route through SetProperty, which stores the value and calls Changed only when it
 * differs.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;

namespace WPFree
{
    public class BasePropertyChanged : INotifyPropertyChanged
    {
        object _tag;

        public event PropertyChangedEventHandler PropertyChanged;
        public object Tag
        {
            get { return _tag; }
            set { SetProperty(value, ref _tag, "Tag"); }
        }
        public virtual void Changed(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                Action raise = () =>
                    {
                        // Prefix match only, so "IsBusy" or "CanSave" triggers a requery while
                        // "Tag" does not.
                        if (propertyName.StartsWith("Can") || propertyName.StartsWith("Is"))
                            CommandManager.InvalidateRequerySuggested();

                        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                    };

                // Invoke is synchronous, so a background caller waits until handlers finish.
                if (System.Windows.Application.Current.Dispatcher.CheckAccess())
                    raise();
                else
                    System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Input,
                        (Delegate)raise);
            }
        }
        public void SetProperty<T>(T value, ref T _field, string _property)
        {
            // A null value is not IComparable, so it falls through to the reference comparison
            // below.
            if (value is IComparable)
            {
                if (((IComparable)value).CompareTo((object)_field) != 0)
                {
                    _field = value;
                    Changed(_property);
                }
            }
            else if ((object)value != (object)_field)
            {
                _field = value;
                Changed(_property);
            }
        }
    }
}
