#region

using System.Windows.Controls;
using Common.Models;
using GalaSoft.MvvmLight.Messaging;
using GUI.Annotations;
using GUI.Messages;

#endregion

namespace GUI {
    /// <summary>
    ///     Interaction logic for ForwardConferenceContacts.xaml
    /// </summary>
    public partial class ForwardConferenceContacts {
    }
}
