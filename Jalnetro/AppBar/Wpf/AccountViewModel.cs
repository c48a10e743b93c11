using System.Windows.Input;
using CommonControls;
using Jalnetro.ReadAndWrite.Licensing;
using Jalnetro.ReadAndWrite.UI;
using Prism.Commands;

namespace Jalnetro.AppBar.Wpf
{
	/// <summary>
	/// The toolbar's account button: signing in by email, signing out, and whether the user is
	/// signed in, as the licence check after signing in tells it.
	/// </summary>
	public class AccountViewModel : ObservableObject
	{
		private readonly IActivation activation;
		private readonly IApplicationActivation applicationActivation;
		private readonly IResources resources;
		private bool isSignedIn;

		public AccountViewModel(IActivation activation, IApplicationActivation applicationActivation, IResources resources)
		{
			this.activation = activation;
			this.applicationActivation = applicationActivation;
			this.resources = resources;
			SignInCommand = new DelegateCommand<object>(p => SignIn());
			SignOutCommand = new DelegateCommand<object>(p => SignOut());
		}

		public bool IsSignedIn
		{
			get { return isSignedIn; }
			private set
			{
				isSignedIn = value;
				RaisePropertyChangedEvent("IsSignedIn");
				RaisePropertyChangedEvent("AccountButtonText");
			}
		}

		public string AccountButtonText => resources.GetLocalizedValue(IsSignedIn ? "SignOut" : "SignIn");

		public ICommand SignInCommand { get; }

		public ICommand SignOutCommand { get; }

		/// <summary>
		/// Starts the email sign-in, then asks the licence check whether it succeeded.
		/// </summary>
		public bool SignIn()
		{
			applicationActivation.LaunchEmailAuthentication();
			IsSignedIn = applicationActivation.CheckLicensing();
			return IsSignedIn;
		}

		public void SignOut()
		{
			applicationActivation.SignOut();
			IsSignedIn = false;
		}
	}
}
