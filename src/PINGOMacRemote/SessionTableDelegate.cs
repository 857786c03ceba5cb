/*
 * A table delegate subclass with no overrides, so it adds no behaviour.
 */
using AppKit;
using Foundation;

namespace PINGOMacRemote
{
	public class SessionTableDelegate : NSTableViewDelegate
	{
		public SessionTableDelegate (){}
	}
}
