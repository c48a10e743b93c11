using System.Windows;
using System.Windows.Interop;
using RW8;
using Jalnetro.ReadAndWrite.Licensing;
using MessageBoxDialog = Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog;
using PresentationResources = CommonControls;

namespace ReadAndWriteWpf
{
	/// <summary>
	/// Sign-out, licence checking and email sign-in entry points for the desktop app.
	/// </summary>
	public interface IApplicationActivation
	{
		void SignOut();
		/// <summary>
		/// Returns whether licensing is valid.
		/// </summary>
		bool CheckLicensing();
		void LaunchEmailAuthentication();
	}
}
