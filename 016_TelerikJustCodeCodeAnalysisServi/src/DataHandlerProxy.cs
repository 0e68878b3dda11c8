/*
 * Forwards data produced by the engine to the client's callback channel and handles the engine's
 * shutdown events itself. A ShutdownAcknowledge event releases the wait in EngineService.Shutdown
 * and is not forwarded. A ShutdownComplete event ends the process once the client connection has
 * closed. All other data is passed on only while no shutdown is in progress.
 */
using System;

using Telerik.JustCode.CodeAnalysisService.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.CodeAnalysisService.Server
{
  using Common = Telerik.JustCode.Common;

  internal class DataHandlerProxy : IEngineDataHandler<IEngineData>
  {
    private IEngineServiceCallback callback;

    public DataHandlerProxy( IEngineServiceCallback callback )
    {
      this.callback = callback;
    }

    public void HandleData( IEngineData data, Action<IContinuableEngineData> continueInEngine )
    {
      // Only the two shutdown kinds are handled here; any other ExceptionalEventData falls through
      // to the forwarding check below.
      if( data is ExceptionalEventData )
      {
        switch( ( data as ExceptionalEventData ).EventKind )
        {
          case ExceptionalEventData.ExceptionalEventKind.ShutdownAcknowledge:
            // This releases EngineService.Shutdown, which waits up to
            // SHUTDOWN_ACKNOWLEDGED_TIMEOUT on this event.
            CodeAnalysisServer.ShutdownAcknowledged.Set();
            return;
          case ExceptionalEventData.ExceptionalEventKind.ShutdownComplete:
            {
              Common.Logger.LogSilently( "Server shutdown completed." );
              // This blocks until EngineService.Callback_Closed sets ConnectionClosed, so the
              // process exits with code 0 only after the client has closed the channel.
              CodeAnalysisServer.ConnectionClosed.WaitOne();
              Environment.Exit( 0 );
              break;
            }
        }
      }

      // Once Shutdown has set the flag, engine data is dropped instead of being sent to the
      // client.
      if( !CodeAnalysisServer.ShutdownInProgress )
      {
        callback.HandleData( data );
      }
    }
  }
}
