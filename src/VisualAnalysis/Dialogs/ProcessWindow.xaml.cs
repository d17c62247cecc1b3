using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace IXRARIX.VisualAnalysis.Dialogs
{
	/// <summary>
	/// Interaction logic for ProcessWindow.xaml
	/// </summary>
	public partial class ProcessWindow : Window
	{
		public ProcessWindow(Window owner)
		{
			InitializeComponent();
			Owner = owner;
		}

		#region Event Handlers
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// The window fades in from fully transparent to fully opaque over one second.
			var storyboard = new DoubleAnimation(0.0, 1.0, TimeSpan.FromSeconds(1));

			// Run is called only once the fade has finished, so any work it does starts with the
			// window fully visible.
			storyboard.Completed += (x, y) => { Run(); };

			this.BeginAnimation(UIElement.OpacityProperty, storyboard);
		}

		/// <summary>
		/// The function that will run when the animation completes.
		/// </summary>
		private void Run()
		{
		}
		#endregion
	}
}
