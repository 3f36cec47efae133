/*
 * Code-behind for a WPF view that plays media through the mediaPlayer element under the control of
 * a MessageViewModel. Play, pause and stop requests raised by the view model drive the player, and
 * when media ends the view stops it and clears the view model's state. A one-second
 * DispatcherTimer copies the player's position onto the progress slider. Slider changes seek the
 * player and refresh the elapsed-time label. Routed command handlers enable Play or Pause from the
 * current item's IsPaused flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Ioc;
using GUI.ViewModel;
using CommonServiceLocator;

namespace GUI.Views
{
    public partial class Message 
    {

        /// <summary>
        /// Looked up through the service locator under ViewModelLocator.CurrentKey on every access
        /// rather than stored in a field.
        /// </summary>
        private MessageViewModel MessageViewModel => ServiceLocator.Current.GetInstance<MessageViewModel>(ViewModelLocator.CurrentKey);
        
        public  Message()
        {
            InitializeComponent();
            // Set after InitializeComponent so that the bindings declared in XAML resolve against
            // the view model.
            DataContext = MessageViewModel;

            // Sampling once a second means the slider can lag the real position by up to a second;
            // for a position of 75.4 s, the slider becomes 75.4 and the label reads 00:01:15.
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            timer.Tick += timer_Tick;
            timer.Start();

            MessageViewModel.PlayRequested += (sender, e) =>
            {
                mediaPlayer.Play();
                _mediaPlayerIsPlaying = true;
            };

            MessageViewModel.PauseRequested += (sender, e) =>
            {
                mediaPlayer.Pause();
                _mediaPlayerIsPlaying = false;
            };

            MessageViewModel.StopRequested += (sender, e) => Stop();

            // Stop rewinds the player before ClearState resets the view model, so both sides agree
            // that nothing is playing.
            mediaPlayer.MediaEnded += (sender, args) =>
            {
                Stop();
                MessageViewModel.ClearState();
            };
        }

        void timer_Tick(object sender, EventArgs e)
        {
            if (mediaPlayer.Source != null)
            {
                // NaturalDuration has no TimeSpan until the media has opened, so the slider range
                // stays unchanged until then.
                if (mediaPlayer.NaturalDuration.HasTimeSpan)
                {
                    var val = mediaPlayer.NaturalDuration.TimeSpan.TotalSeconds;
                    SliderProgress.Minimum = 0;
                    SliderProgress.Maximum = val;
                    // Writing Value fires sliProgress_ValueChanged, which refreshes the
                    // elapsed-time label; the flag keeps it from seeking the player to where it
                    // already is.
                    _isTickUpdate = true;
                    SliderProgress.Value = mediaPlayer.Position.TotalSeconds;
                    _isTickUpdate = false;
                }
            }
        }

        private void Play_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when there is a current item and it is paused; Pause_CanExecute is the
            // exact opposite, so at most one of the two commands is enabled.
            e.CanExecute = mediaPlayer != null && MessageViewModel != null && MessageViewModel.CurrentPlaying != null && MessageViewModel.CurrentPlaying.IsPaused;
        }

        private void Play_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            mediaPlayer.Play();
            MessageViewModel.Play(null);
            _mediaPlayerIsPlaying = true;
        }

        private void Pause_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = mediaPlayer != null && MessageViewModel != null && MessageViewModel.CurrentPlaying != null && !MessageViewModel.CurrentPlaying.IsPaused;
        }

        private void Pause_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            mediaPlayer.Pause();
            MessageViewModel.Pause();
            _mediaPlayerIsPlaying = false;
        }

        private bool _mediaPlayerIsPlaying;
        private bool _isTickUpdate;
        private void sliProgress_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Runs for user drags and for programmatic changes alike, including the tick update
            // and the reset to 0 in Stop; all but the tick update seek the player.
            if (!_isTickUpdate)
                mediaPlayer.Position = TimeSpan.FromSeconds(SliderProgress.Value);
            // The hh format shows only the hours component, so 3725 s displays as 01:02:05.
            lblProgressStatus.Text = TimeSpan.FromSeconds(SliderProgress.Value).ToString(@"hh\:mm\:ss");
        }

        private void Stop()
        {
            _mediaPlayerIsPlaying = false;
            mediaPlayer.Stop();
            // Because the tick flag is false here, this reset triggers sliProgress_ValueChanged,
            // which seeks to 0 and shows 00:00:00.
            SliderProgress.Value = 0;
        }
    }
}
