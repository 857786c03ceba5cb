/*
 * Static error-reporting calls; ShowErrorAndClose passes its message to ShowError.
 */
namespace WinRemote
{
	class NotificationHelper
	{
		public static void ShowError(string errmsg)
		{
		}
		public static void ShowErrorAndClose(string errmsg)
		{
			ShowError(errmsg);
		}
	}
}
