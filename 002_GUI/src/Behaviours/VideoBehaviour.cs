/*
 * Starts or stops video when the bound IsShowing flag changes. On true, it starts both the
 * softphone engine's media handlers and the attached VideoViewerWPF; on false, it stops both. Each
 * guard failure logs a warning and returns without touching either side.
 */
using NLog;
using Common.Concrete;
using Autofac;
using Ozeki.Media;
using System;
using System.Windows;
using System.Windows.Interactivity;

namespace GUI.Behaviours
{
    public class VideoBehaviour : Behavior<VideoViewerWPF>
    {
        #region Fields
        protected static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        #endregion Fields

        #region DependencyProperty
        public static readonly DependencyProperty IsShowingProperty =
            DependencyProperty.Register("IsShowing", typeof(bool), typeof(VideoBehaviour), new PropertyMetadata(false, OnIsShowingChanged));

        /// <summary>
        /// The checks run in this order: behaviour cast, engine media handlers, attached viewer,
        /// then the new value. Because the callback fires only on change and the default is false,
        /// the first true starts video, and a false before any true does nothing.
        /// </summary>
        private static void OnIsShowingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VideoBehaviour instance = d as VideoBehaviour;

            if (instance == null)
            {
                Logger.Warn(new InvalidCastException("Can not cast DependencyObject to VideoBehabviour"));
                return;
            }
            if (SoftphoneEngine.MediaHandlers == null)
            {
                Logger.Warn(new NullReferenceException("SoftphoneEngine.MediaHandlers is null"));
                return;
            }
            if (instance.AssociatedObject == null)
            {
                Logger.Warn(new NullReferenceException("instance.AssociatedObject is null"));
                return;
            }
            // The property is registered as bool, so this cast only fails on a null value.
            bool? isShowing = e.NewValue as bool?;

            if (isShowing == null)
            {
                Logger.Warn(new InvalidCastException("Can not cast e.NewValue to bool?"));
                return;
            }
            if (isShowing.Value)
            {
                // The engine's media handlers are started before the viewer, and on the stop path
                // they are stopped before the viewer.
                SoftphoneEngine.MediaHandlers.StartVideo();
                instance.AssociatedObject?.Start();
            }
            else
            {
                SoftphoneEngine.MediaHandlers.StopVideo();
                instance.AssociatedObject?.Stop();
            }
        }
        #endregion DependencyProperty

        #region Properties
        public bool IsShowing
        {
            get { return (bool)GetValue(IsShowingProperty); }
            set { SetValue(IsShowingProperty, value); }
        }
        /// <summary>
        /// Each read of this property resolves the engine from the container again. Whether every
        /// read gets the same instance depends on how the container registers SoftphoneEngine.
        /// </summary>
        protected static GUI.Models.SIP.SoftphoneEngine SoftphoneEngine => IoC.Instance.Resolve<GUI.Models.SIP.SoftphoneEngine>();
        #endregion Properties
    }
}
