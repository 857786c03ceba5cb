/*
 * Declares an empty class with only a parameterless constructor.
 */
using AppKit;

namespace PINGOMacRemote
{
	public class TextFieldDelegate
	{
		public TextFieldDelegate ()
		{
		}
	}
}
