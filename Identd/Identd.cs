/*
 * Runs the ident server on a background thread for as long as the plugin is loaded. Load starts
 * the thread, and ThreadMain polls the server once a second. Unload aborts the thread, and leaving
 * the using block then stops the server.
 */
using System;
using System.Threading;
using LannoDor;

[Serializable]
public class Identd : BooPlugin
{
  protected Thread thread = null;
  
  override public void Load()
  {
    thread = new Thread( new ThreadStart( ThreadMain ) );
    thread.Name = "Identd";
    thread.Priority = ThreadPriority.BelowNormal;
    // A background thread does not keep the process alive at shutdown.
    thread.IsBackground = true;
    thread.Start();
  }
  
  override public void Unload()
  {
    try {
      if( thread != null ) {
        thread.Abort();
      }
    }
    finally {
      thread = null;
    }
  }
  
  public void ThreadMain()
  {
    try {
      using( BooIdent.Server serv = new BooIdent.Server( "FooBar", "UNIX" ) ) {
        serv.Start();
        while( true ) {
          try {
            serv.ListenOnce();
          }
          catch( System.IO.IOException x ) {
            // A client that timed out is dropped; the server goes on answering.
            Trace( x );
          }
          // Sets the polling interval, so a waiting client may be answered up to a second late.
          Thread.Sleep( 1000 );
        }
      }
    }
    catch( ThreadAbortException ) {
    }
    catch( Exception x ) {
      Trace( x );
    }
  }

}
