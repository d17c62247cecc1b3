/*
 * Modal window that collects an engineer's name and email, prefilled from the constructor. The OK
 * handler keeps the window open with a message until the name is non-empty and the email parses as
 * a MailAddress. It then copies both into Engineer and Email and sets DialogResult to true.
 */
using System;
using System.Net.Mail;
using System.Windows;
using IXRARIX.Core.Licensing;

namespace IXRARIX.UI.Dialogs
{
	/// <summary>
	/// Interaction logic for BetaTestUserDialog.xaml
	/// </summary>
	public partial class BetaTestUserDialog : Window
	{
		public string Engineer { get; private set; }
		public string Email { get; private set; }
		public BetaTestUserDialog(IXRARIXProduct product, string engineer, string email)
		{
			InitializeComponent();
			mInstructions.Content = string.Format(AnalysisResources.DlgBetaTestUser, product);
			mName.Text = engineer;
			mEmail.Text = email;
		}

		private void uxOkayBtn_Click(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrEmpty(mName.Text))
			{
				MessageBox.Show(AnalysisResources.DlgSpecifyName);
				return;
			}
			if (!emailIsValid(mEmail.Text))
			{
				MessageBox.Show(AnalysisResources.DlgCheckEmail);
				return;
			}
			Engineer = mName.Text;
			Email = mEmail.Text;
			DialogResult = true;
			Close();
		}
		private bool emailIsValid(string address)
		{
			if (string.IsNullOrEmpty(address))
				return false;
			try
			{
				// Only the construction matters here: a malformed address makes MailAddress throw
				// FormatException, and the instance itself is discarded.
				var a = new MailAddress(address);
			}
			catch (FormatException)
			{
				return false;
			}
			return true;
		}
	}
}
