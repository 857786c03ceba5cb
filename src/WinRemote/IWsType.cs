/*
 * Requires a settable string Id and Name; UrlSettings implements it.
 */
namespace WinRemote
{
	public interface IWsType
	{
		string Id { get; set; }
		string Name { get; set; }
	}
}
