/*
 * Entry point that initializes AppKit and then runs the application loop.
 */
using AppKit;

namespace PINGOMacRemote
{
  static class MainClass
  { 
    static void Main (string[] args)
    {
      NSApplication.Init ();
      NSApplication.Main (args);
    }

  }
}
