/*
 * Serves the event table from a snapshot of Event.All() taken when the source is created, so later
 * changes only appear with a new source. Each row shows the event's name and token, and GetEvent
 * returns the event behind a row index.
 */
using System;
using AppKit;
using Foundation;
using System.Linq;
using WinRemote;

namespace PINGOMacRemote
{
    public class SessionTableDataSource : NSTableViewDataSource
    {
        Event[] Sessions;

        public SessionTableDataSource (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

        public SessionTableDataSource() {
            Initialize ();
        }

        void Initialize() {
            Sessions = (Event.All()).ToArray();
        }

        [Export ("numberOfRowsInTableView:")]
        public int NumberOfRowsInTableView(NSTableView tableView) {
            return Sessions.Length;
        }

        [Export("tableView:objectValueForTableColumn:row:")]
        public NSObject ObjectValueForTableColumn (NSTableView table, NSTableColumn col, int row) 
        {
            return new NSString (Sessions[row].Name + " — #" + Sessions[row].Token);
        }

        public Event GetEvent(int i) {
            return Sessions[i];
        }
    }
}
