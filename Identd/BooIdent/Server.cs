/*
 * Answers ident requests on TCP port 113 by echoing each request line back with a fixed operating
 * system and user name. Start opens the listener, and ListenOnce needs it open: each call serves
 * at most one waiting client and returns at once if none is waiting. Stop, also reached through
 * Dispose, closes the listener.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace BooIdent
{
  [Serializable]
  public class Server : IDisposable
  {
    protected String username;
    protected String os;
    protected TcpListener socket = null;
    
    public Server( String username, String os )
    {
      this.username = username;
      this.os = os;
    }
    
    public void Trace( Object obj )
    {
      System.Diagnostics.Trace.WriteLine( "BooIdent: "+obj );
    }
    
#region IDisposable Members
    public virtual void Dispose()
    {
      Stop();
    }
#endregion
    
    public void Start()
    {
      // IPAddress.Any accepts connections on every local interface; 113 is the standard ident
      // port.
      IPEndPoint ep = new IPEndPoint( IPAddress.Any, 113 );
      Start( ep );
    }
    
    public void Start( IPEndPoint ep )
    {
      try {
        Trace( "Server starting... Local EP = "+ep );
        socket = new TcpListener( ep );
        socket.Start();
        Trace( "Server running :)" );
      }
      catch( Exception x ) {
        Trace( "Server error: "+x );
        throw x;
      }
    }

    public void Stop()
    {
      try {
        if( socket != null ) {
          socket.Stop();
          Trace( "Server stopped" );
        }
      }
      finally {
        // Clearing the field even when Stop throws makes a second Stop do nothing and lets Start
        // build a fresh listener.
        socket = null;
      }
    }
    
    public void ListenOnce()
    {
      // Checking Pending first keeps the caller's polling loop from blocking in AcceptTcpClient.
      if( !socket.Pending() )
        return;
      
      using( TcpClient cli = socket.AcceptTcpClient() ) {
        // A client that sends no full line makes ReadLine throw after 10 seconds instead of
        // holding the only server thread.
        cli.ReceiveTimeout = 10000;
        String remote = cli.Client.RemoteEndPoint.ToString();
        Trace( "Accepted client "+remote );
        using( StreamReader rd = new StreamReader( cli.GetStream(), Encoding.ASCII ) ) {
          String request = rd.ReadLine();
          Trace( "Client "+remote+" request: "+request );          
          // For example, request "6193, 23" with os UNIX and username FooBar gives "6193, 23 :
          // USERID : UNIX : FooBar" plus CRLF.
          String resp = request+" : USERID : "+os+" : "+username+"\r\n";
          // Disposing the writer flushes the reply before the client is closed.
          using( StreamWriter wr = new StreamWriter( cli.GetStream(), Encoding.ASCII ) ) {
            wr.Write( resp );
          }
          Trace( "Client "+remote+" response: "+resp );
        }
          
      }
    }
    
  }
}
