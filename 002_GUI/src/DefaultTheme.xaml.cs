#region

using System;
using System.Windows;
using BLL.Concrete;
using Common.Concrete;
using Common.Exceptions;
using Common.Models;
using Common.Models.Settings;
using Common.Models.User;
using GUI.AppStart;
using GUI.ViewModel;
using GUI.Windows;
using NLog;
using Exception = System.Exception;

#endregion

#region

#endregion

namespace GUI {
    /// <summary>
    ///     Interaction logic for DefaultTheme.xaml
    /// </summary>
    public partial class DefaultTheme {
    }
}
