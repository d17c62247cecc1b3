using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// Plays an animation made of rendered frames: frames are added, then shown one after another (forth and back)
    /// until stopped.
    /// </summary>
    public class ImageSequencerControl : Image
    {
        private readonly List<ImageSource> mFrames = new List<ImageSource>();
        private readonly DispatcherTimer mTimer = new DispatcherTimer();
        private int mIndex;
        private int mStep = 1;
        private Action mOnStopped;

        public ImageSequencerControl()
        {
            mTimer.Interval = TimeSpan.FromMilliseconds(100);
            mTimer.Tick += (s, e) => NextFrame();
        }

        /// <summary>Number of frames added.</summary>
        public int FrameCount => mFrames.Count;

        /// <summary>Adds a rendered frame.</summary>
        public void AddFrame(RenderTargetBitmap frame)
        {
            if (frame == null) { return; }
            if (frame.CanFreeze) { frame.Freeze(); }
            mFrames.Add(frame);
        }

        /// <summary>Adds again the frame at an index (to repeat it in the sequence).</summary>
        public void AddFrame(int index)
        {
            if (index >= 0 && index < mFrames.Count) { mFrames.Add(mFrames[index]); }
        }

        /// <summary>Sets the frames per second.</summary>
        public void SetSpeed(double framesPerSecond)
        {
            if (framesPerSecond > 0) { mTimer.Interval = TimeSpan.FromSeconds(1 / framesPerSecond); }
        }

        /// <summary>Starts playing; onStopped is called when playing stops.</summary>
        public void Play(Action onStopped)
        {
            mOnStopped = onStopped;
            if (mFrames.Count == 0) { Stop(true); return; }
            mIndex = 0;
            mStep = 1;
            Source = mFrames[0];
            mTimer.Start();
        }

        /// <summary>Stops playing; with clear the frames are dropped.</summary>
        public void Stop(bool clear)
        {
            bool wasPlaying = mTimer.IsEnabled;
            mTimer.Stop();
            if (clear)
            {
                mFrames.Clear();
                Source = null;
            }
            Action stopped = mOnStopped;
            mOnStopped = null;
            if (wasPlaying) { stopped?.Invoke(); }
        }

        private void NextFrame()
        {
            if (mFrames.Count == 0) { return; }
            if (mFrames.Count > 1)
            {
                if (mIndex + mStep >= mFrames.Count || mIndex + mStep < 0) { mStep = -mStep; }
                mIndex += mStep;
            }
            Source = mFrames[mIndex];
        }
    }
}
