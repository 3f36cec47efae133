/*
 * Observable collection that raises each CollectionChanged handler on a suitable thread: a handler
 * whose target is a DispatcherObject inaccessible from the current thread is posted to that
 * object's dispatcher, and every other handler runs at once.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace GUI.Models.SIP.Data
{
    public class ObservableList<T> : ObservableCollection<T>
    {
        /// <exclude/>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            using (BlockReentrancy())
            {
                var eventHandler = CollectionChanged;
                if (eventHandler == null)
                    return;

                foreach (NotifyCollectionChangedEventHandler handler in eventHandler.GetInvocationList())
                {
                    var dispatcherObject = handler.Target as DispatcherObject;
                    if (dispatcherObject != null && !dispatcherObject.CheckAccess())
                    {
                        // The post is asynchronous at DataBind priority, so the handler may run
                        // after further changes, seeing a newer collection state while still
                        // receiving these event args.
                        dispatcherObject.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, handler, this, e);
                    }
                    else
                    {
                        handler(this, e);
                    }
                }
            }
        }
    }
}
