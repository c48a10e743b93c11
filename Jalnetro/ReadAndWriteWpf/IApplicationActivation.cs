/*
 * An activation contract; CheckLicensing alone returns a result, a bool.
 */
namespace Jalnetro.ReadAndWrite.Licensing
{
	public interface IApplicationActivation
	{
		void SignOut();
		bool CheckLicensing();
		void LaunchEmailAuthentication();
	}
}
