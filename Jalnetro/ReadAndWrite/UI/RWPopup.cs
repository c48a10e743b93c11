/*
 * Popup that fades out and closes itself. Opening starts a one-second timer. On the third tick, a
 * two-second fade from opacity 1 to 0 begins, and on the sixth tick the timer is stopped and the
 * popup closes, e.g. open at 0 s, fade from 3 s to 5 s, close at 6 s. Any close resets the tick
 * count and opacity, so the next opening starts fresh.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Jalnetro.ReadAndWrite.UI
{
    class RWPopup : Popup
    {
        private Storyboard fadePopupStoryBoard;
        private DispatcherTimer fadeTimer;
        private int fadeTimerTickCount;

        public RWPopup()
        {
            this.Opened += RWPopup_Opened;
            this.Closed += RWPopup_Closed;

            fadePopupStoryBoard = CreateFadeStoryBoard();
            fadeTimer = CreateFadeTimer();          
        }

        private void RWPopup_Closed(object sender, EventArgs e)
        {
            StopFadeTimer();
        }

        private void RWPopup_Opened(object sender, EventArgs e)
        {
            StartFadeTimer();
        }

        private DispatcherTimer CreateFadeTimer()
        {
            DispatcherTimer timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(1)
            };

            timer.Tick += FadeTimer_Tick;

            return timer;
        }

        private void StartFadeTimer()
        {
            fadeTimer.Start();
        }

        /// <summary>
        /// Every step can run again with no further effect, which matters because setting IsOpen
        /// here also raises Closed, whose handler calls this method.
        /// </summary>
        private void StopFadeTimer()
        {
            fadeTimer.Stop();
            fadeTimerTickCount = 0;
            IsOpen = false;
            ResetAnimation();
        }

        private void FadeTimer_Tick(object sender, EventArgs e)
        {
            fadeTimerTickCount++;

            // Ticks are compared for equality, so the fade begins only once per opening and the
            // count never passes six.
            if (fadeTimerTickCount == 3)
            {
                fadePopupStoryBoard.Begin(this);
            }
            if (fadeTimerTickCount == 6)
            {
                StopFadeTimer();
            }
        }

        private Storyboard CreateFadeStoryBoard()
        {
            DoubleAnimation fadeAnimation = new DoubleAnimation
            {
                From = 1,
                To = 0,
                Duration = new Duration(TimeSpan.FromSeconds(2))
            };

            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(fadeAnimation);
            Storyboard.SetTarget(fadeAnimation, this);
            Storyboard.SetTargetProperty(fadeAnimation, new PropertyPath(OpacityProperty));
            return storyboard;
        }

        private void FadePopup()
        {
            fadePopupStoryBoard.Begin(this);
        }

        private void ResetAnimation()
        {
            // Without clearing the held animation and restoring opacity to 1, the next opening
            // would keep the faded value of 0 and show nothing.
            fadePopupStoryBoard.Remove(this);
            this.BeginAnimation(OpacityProperty, null);
            this.Opacity = 1;
        }
    }
}
