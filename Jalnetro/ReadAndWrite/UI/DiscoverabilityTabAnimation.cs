/*
 * Slides a tab's inner panel a short distance into or out of view over 250 ms as the mouse enters
 * or leaves. The dock position decides whether Canvas.Top or Canvas.Left moves and in which
 * direction. One DoubleAnimation in one Storyboard is reused for every slide. Each start first
 * clears animations on both properties and then sets new From and To values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Jalnetro.AppBar.Wpf;

namespace Jalnetro.ReadAndWrite.UI
{
    internal class DiscoverabilityTabAnimation
    {
        public enum MouseAction
        {
            Enter,
            Leave
        }

        /// <summary>
        /// Distance the panel slides, in the same units as Canvas.Top and Canvas.Left.
        /// </summary>
        public const double Length = 5;
        private const double Duration = 250;
        private FrameworkElement discoverabilityTabInnerPanel;
        private double tabHeight;
        private DoubleAnimation animation;
        private Storyboard storyboard;

        public DiscoverabilityTabAnimation(FrameworkElement discoverabilityTabInnerPanel, double tabHeight)
        {
            this.discoverabilityTabInnerPanel = discoverabilityTabInnerPanel;
            this.tabHeight = tabHeight;
            animation = new DoubleAnimation();
            storyboard = new Storyboard();
            storyboard.Children.Add(animation);
        }

        public void Start(MouseAction mouseAction, DockPosition dockPosition)
        {
            if (mouseAction == MouseAction.Enter)
            {
                AnimateOnMouseEnter(dockPosition);
            }
            else
            {
                AnimateOnMouseLeave(dockPosition);
            }
        }

        public void Stop()
        {
            // Passing null removes current animations from each property, so after a dock change
            // no held offset is left on the other axis.
            discoverabilityTabInnerPanel.BeginAnimation(Canvas.TopProperty, null);
            discoverabilityTabInnerPanel.BeginAnimation(Canvas.LeftProperty, null);
        }

        public void Pause()
        {
            storyboard.Pause();
        }

        public void Resume()
        {
            storyboard.Resume();
        }

        private void AnimateOnMouseEnter(DockPosition dockPosition)
        {
            Stop();

            // Top docking enters from -5 to 0 and Bottom from 5 to 0, bringing the tab edge into
            // view; any dock value other than these four leaves the panel stopped with no slide.
            switch(dockPosition)
            {
                case DockPosition.Top:
                    PerformAnimation(-Length, 0, new PropertyPath(Canvas.TopProperty));
                    break;
                case DockPosition.Bottom:
                    PerformAnimation(Length, 0, new PropertyPath(Canvas.TopProperty));
                    break;
                case DockPosition.Left:
                    PerformAnimation(-Length, 0, new PropertyPath(Canvas.LeftProperty));
                    break;
                case DockPosition.Right:
                    // The right edge is measured back from -tabHeight: with tabHeight 30, entering
                    // slides Left from -25 to -30, and leaving reverses it from -30 to -25.
                    PerformAnimation(((tabHeight * -1) + Length), tabHeight * -1, new PropertyPath(Canvas.LeftProperty));
                    break;
            }
        }

        private void AnimateOnMouseLeave(DockPosition dockPosition)
        {
            Stop();

            switch (dockPosition)
            {
                case DockPosition.Top:
                    PerformAnimation(0, -Length, new PropertyPath(Canvas.TopProperty));
                    break;
                case DockPosition.Bottom:
                    PerformAnimation(0, Length, new PropertyPath(Canvas.TopProperty));
                    break;
                case DockPosition.Left:
                    PerformAnimation(0, -Length, new PropertyPath(Canvas.LeftProperty));
                    break;
                case DockPosition.Right:
                    PerformAnimation(tabHeight * -1, ((tabHeight * -1) + Length), new PropertyPath(Canvas.LeftProperty));
                    break;
            }
        }

        private void PerformAnimation(double from, double to, PropertyPath propertyPath)
        {
            animation.From = from;
            animation.To = to;
            animation.Duration = new Duration(TimeSpan.FromMilliseconds(Duration));
            // The constructor already added the animation, so this adds it again only if it has
            // been removed from the storyboard.
            if (!storyboard.Children.Contains(animation))
                storyboard.Children.Add(animation);
            Storyboard.SetTarget(animation, discoverabilityTabInnerPanel);
            Storyboard.SetTargetProperty(animation, propertyPath);
            // Begin restarts the storyboard with the new values; by default the end value is held
            // after the 250 ms.
            storyboard.Begin();
        }
    }
}
