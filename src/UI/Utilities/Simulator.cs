using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// A stress tester for developers: for a given time it runs randomly chosen user actions (each
    /// chosen in proportion to its weight) against the window, with real mouse input and key
    /// presses, and shows which action runs and how long is left. Holding Escape stops it.
    /// </summary>
    public class Simulator
    {
        const uint MOUSEEVENTF_LEFTDOWN = 0x0002;
        const uint MOUSEEVENTF_LEFTUP = 0x0004;

        [DllImport("user32.dll")]
        static extern bool SetCursorPos(int x, int y);

        [DllImport("user32.dll")]
        static extern void mouse_event(uint flags, uint dx, uint dy, uint data, UIntPtr extraInfo);

        readonly ContentControl mMessage;
        readonly Window mWindow;
        readonly Random mRandom = new Random();

        /// <summary>
        /// A simulator for <paramref name="window"/> that reports in <paramref name="message"/>.
        /// </summary>
        public Simulator(ContentControl message, Window window)
        {
            mMessage = message;
            mWindow = window;
        }

        /// <summary>
        /// The actions to choose from: the action, its weight and its name.
        /// </summary>
        public List<Tuple<Action, int, string>> Actions { get; } = new List<Tuple<Action, int, string>>();

        /// <summary>
        /// Runs random actions for <paramref name="seconds"/> seconds, or until Escape is held.
        /// An action that throws is logged and the run goes on.
        /// </summary>
        public void StartSimulation(int seconds)
        {
            int totalWeight = Actions.Sum(a => Math.Max(0, a.Item2));
            if (totalWeight == 0)
                return;
            Stopwatch clock = Stopwatch.StartNew();
            int count = 0;
            while (clock.Elapsed.TotalSeconds < seconds && !Keyboard.IsKeyDown(Key.Escape))
            {
                Tuple<Action, int, string> action = Pick(totalWeight);
                count++;
                mMessage.Content = $"Simulating {action.Item3} (step {count}, {Math.Max(0, seconds - (int)clock.Elapsed.TotalSeconds)} s left; hold Esc to stop)";
                DoEvents();
                try
                {
                    action.Item1();
                }
                catch (Exception e)
                {
                    Core.Utility.Log.Error("Simulation step '{0}' failed: {1}", action.Item3, e.Message);
                }
                DoEvents();
            }
        }

        /// <summary>
        /// Presses and releases a key on the element that has the keyboard focus (or the window).
        /// </summary>
        public void PressKey(Key key)
        {
            IInputElement target = Keyboard.FocusedElement ?? mWindow;
            PresentationSource source = PresentationSource.FromVisual(mWindow);
            if (source == null)
                return;
            target.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, source, Environment.TickCount, key) { RoutedEvent = Keyboard.PreviewKeyDownEvent });
            target.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, source, Environment.TickCount, key) { RoutedEvent = Keyboard.KeyDownEvent });
            target.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, source, Environment.TickCount, key) { RoutedEvent = Keyboard.KeyUpEvent });
            DoEvents();
        }

        /// <summary>
        /// One of the items, chosen at random; the default when there are none.
        /// </summary>
        public T Random<T>(IEnumerable<T> items)
        {
            List<T> list = items.ToList();
            return list.Count == 0 ? default : list[mRandom.Next(list.Count)];
        }

        /// <summary>
        /// A random whole number from <paramref name="min"/> to <paramref name="max"/>, both included.
        /// </summary>
        public int RandomInt(int min, int max)
        {
            return mRandom.Next(min, max + 1);
        }

        /// <summary>
        /// Drags the mouse with the left button between two random points of the element.
        /// </summary>
        public void RandomDragMouse(FrameworkElement element)
        {
            Point start = RandomPointOn(element);
            Point end = RandomPointOn(element);
            MoveTo(start);
            mouse_event(MOUSEEVENTF_LEFTDOWN, 0, 0, 0, UIntPtr.Zero);
            DoEvents();
            // Moved in a few steps so the element sees the drag.
            for (int i = 1; i <= 5; i++)
                MoveTo(new Point(start.X + (end.X - start.X) * i / 5, start.Y + (end.Y - start.Y) * i / 5));
            mouse_event(MOUSEEVENTF_LEFTUP, 0, 0, 0, UIntPtr.Zero);
            DoEvents();
        }

        /// <summary>
        /// Clicks <paramref name="corners"/> random points of the element and then the first one
        /// again, which draws a closed polygon in a drawing mode.
        /// </summary>
        public void RandomDragMousePolygon(FrameworkElement element, int corners)
        {
            List<Point> points = Enumerable.Range(0, corners).Select(i => RandomPointOn(element)).ToList();
            points.Add(points[0]);
            foreach (Point p in points)
            {
                MoveTo(p);
                mouse_event(MOUSEEVENTF_LEFTDOWN, 0, 0, 0, UIntPtr.Zero);
                DoEvents();
                mouse_event(MOUSEEVENTF_LEFTUP, 0, 0, 0, UIntPtr.Zero);
                DoEvents();
            }
        }

        Tuple<Action, int, string> Pick(int totalWeight)
        {
            int roll = mRandom.Next(totalWeight);
            foreach (Tuple<Action, int, string> action in Actions)
            {
                roll -= Math.Max(0, action.Item2);
                if (roll < 0)
                    return action;
            }
            return Actions.Last();
        }

        /// <summary>
        /// A random point inside the element, in screen pixels.
        /// </summary>
        Point RandomPointOn(FrameworkElement element)
        {
            Point local = new Point(mRandom.NextDouble() * element.ActualWidth, mRandom.NextDouble() * element.ActualHeight);
            return element.PointToScreen(local);
        }

        void MoveTo(Point screen)
        {
            SetCursorPos((int)screen.X, (int)screen.Y);
            DoEvents();
        }

        /// <summary>
        /// Lets the window handle the input and draw before the next step.
        /// </summary>
        static void DoEvents()
        {
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
        }
    }
}
