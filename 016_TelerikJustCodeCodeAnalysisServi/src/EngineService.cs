/*
 * Exposes the analysis engine as a WCF service: each operation runs the matching engine call
 * through ExecuteChecked. ExecuteChecked counts pending actions, optionally logs timing, and turns
 * any exception into a FaultException<ExceptionInfo>. RegisterCallback connects the client's
 * duplex callback channel to the engine as data handler, open-file interface, options provider and
 * exception reporter. Shutdown works with DataHandlerProxy through the static flag and events on
 * CodeAnalysisServer to end the process. Losing the callback channel outside a shutdown exits the
 * process with code -1.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.ServiceModel;
using System.Timers;
using Telerik.JustCode.CodeAnalysisService.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Common.Logging;
using System.Collections.Generic;

#endregion

namespace Telerik.JustCode.CodeAnalysisService.Server
{
  using Common = Telerik.JustCode.Common;

  /// <summary>
  /// One instance serves every call, and calls may run at once on several threads with no
  /// synchronization context, which is why pendingActions is changed only under lock.
  /// </summary>
  [ServiceBehavior( ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true )]
  internal class EngineService : IEngineService
  {
    /// <summary>
    /// The time in milliseconds that Shutdown waits for DataHandlerProxy to signal
    /// ShutdownAcknowledged before it goes on anyway.
    /// </summary>
    private const int SHUTDOWN_ACKNOWLEDGED_TIMEOUT = 3000;
    /// <summary>
    /// The one-shot timer period in milliseconds after which the process exits with -1 if the
    /// normal shutdown path has not ended it.
    /// </summary>
    private const int SHUTDOWN_COMPLETED_TIMEOUT = 20000;

    // Synchronized by this
    private int pendingActions;
    private VSOptionsProviderProxy optionsProviderProxy;
    /// <summary>
    /// This is null until RegisterCallback runs. ReportException uses it only after
    /// RegisterCallback has registered it as a listener.
    /// </summary>
    private IEngineServiceCallback callback;
    private ISettingsService settingsService;
    private IToolEngine engine;
    private IMetadataReader metadatareader;

    public EngineService( IToolEngine engine, IMetadataReader metadatareader, ISettingsService settingsService )
    {
      this.engine = engine;
      this.metadatareader = metadatareader;
      this.settingsService = settingsService;

      // The settings service becomes the engine's settings provider right away, before any
      // callback is registered.
      engine.SetSettingsProvider( settingsService );
    }

    #region IEngineService Members

    public void ConfigureEmptyFile( string path, string assembly, string language )
    {
      ExecuteChecked( () => engine.ConfigureEmptyFile( path, assembly, language ) );
    }

    private void ConfigureRemoteVSOutputLogWriter( RemoteVSOutputLogWriter logwriter )
    {
      ServerSideLogService.Instance.EnsureVSOutputTraceListener( logwriter );
    }

    /// <summary>
    /// Faulted and Closed handlers are attached before the proxies are installed, so losing the
    /// channel at any later point ends the process. The exception listener is registered before
    /// ReportNotReportedExceptions is called.
    /// </summary>
    public void RegisterCallback()
    {
      ExecuteChecked( () =>
      {
        Common.Logger.LogSilently( "New RegisterCallback - 1" );

        // This works only inside a WCF operation, where OperationContext.Current exists. Duplex
        // callback channels implement ICommunicationObject, so the casts below succeed.
        IEngineServiceCallback callback = OperationContext.Current.GetCallbackChannel<IEngineServiceCallback>();
        ( (ICommunicationObject)callback ).Faulted += new EventHandler( Callback_Faulted );
        ( (ICommunicationObject)callback ).Closed += new EventHandler( Callback_Closed );
        this.callback = callback;

        Common.Logger.LogSilently( "New RegisterCallback - 2" );

        this.ConfigureRemoteVSOutputLogWriter( new RemoteVSOutputLogWriter( callback ) );

        Common.Logger.LogSilently( "New RegisterCallback - 3" );

        // Setup the protocols for sending data back from the engine
        engine.SetDataHandler( new DataHandlerProxy( callback ) );
        engine.SetOpenFileInterface( new OpenFileInterfaceProxy( callback ) );
        optionsProviderProxy = new VSOptionsProviderProxy( callback );

        Common.Logger.LogSilently( "New RegisterCallback - 4" );
        
        engine.SetOptionsProvider( optionsProviderProxy );

        Common.Logger.LogSilently( "New RegisterCallback - 5" );
        ServerSideLogService.Instance.RegisterReportExceptionListener( new ReportExceptionListener( ReportException ) );
        ServerSideLogService.Instance.ReportNotReportedExceptions();

        Common.Logger.LogSilently( "RegisterCallback - Finished" );
      } );
    }

    /// <summary>
    /// Reports are suppressed once Shutdown has set the flag, so nothing more is sent to the
    /// client.
    /// </summary>
    private void ReportException( ExceptionInfo exceptioninfo )
    {
      if( !CodeAnalysisServer.ShutdownInProgress )
      {
        this.callback.ReportException( exceptioninfo );
      }
    }

    public void SetPersistanceDirectory( string path, long maxsize )
    {
      ExecuteChecked( () => engine.SetPersistanceDirectory( path, maxsize ) );
    }

    public void OpenSolution( EngineSolution solution, bool recheck, bool refreshAnalysis )
    {
      ExecuteChecked( () =>
      {
        engine.OpenSolution( solution, recheck, refreshAnalysis );
        // The settings service is told about the solution only if engine.OpenSolution returned
        // without throwing.
        this.settingsService.EngineSolutionOpened( solution.solutionFilePath );
      } );
    }

    /// <summary>
    /// The flag is set before the engine is stopped, so DataHandlerProxy and ReportException stop
    /// sending at once. With waitForCompletion false, the method waits up to 3000 ms for the
    /// acknowledgement and then starts a 20000 ms timer that forces exit code -1. The normal exit
    /// with code 0 happens in DataHandlerProxy on ShutdownComplete.
    /// </summary>
    public void Shutdown( bool waitForCompletion )
    {
      ExecuteChecked( () =>
      {
        Common.Logger.LogSilently( "Server shutdown pending." );

        CodeAnalysisServer.ShutdownInProgress = true;
        
        // Do not send any callback messages to the VS.
        this.engine.Shutdown( false, waitForCompletion );
        
        // The result of WaitOne is ignored, so execution continues the same way whether the
        // acknowledgement came or the 3000 ms ran out.
        if( !waitForCompletion )
        {
          // Wait until the engine can respond. If timeout, we assume deadlock and we can safely exit.
          CodeAnalysisServer.ShutdownAcknowledged.WaitOne( SHUTDOWN_ACKNOWLEDGED_TIMEOUT );

          // Start a timer that will cause the server to exit anyway in case it is stuck -- the
          // IDE does not like being hanged during shutdown.
          var timer = new System.Timers.Timer( SHUTDOWN_COMPLETED_TIMEOUT );
          // With AutoReset false, Elapsed fires only once.
          timer.AutoReset = false;
          timer.Elapsed += ( sender, e ) =>
          {
            try
            {
              Common.Logger.LogSilently( "Server shutdown timed out." );
              // Code -1 tells a timeout apart from the code 0 exit that DataHandlerProxy uses
              // after a completed shutdown.
              Environment.Exit( -1 );
            }
            catch( Exception ex )
            {
              Common.Logger.LogSilently( ex );
            }
          };
          timer.Start();
        }
      } );
    }
    
    public void RegisterOpenFile( FilePath filepath )
    {
      ExecuteChecked( () =>  engine.RegisterOpenFile( filepath ) );
    }

    public void UnregisterOpenFile( FilePath filepath )
    {
      ExecuteChecked( () => engine.UnregisterOpenFile( filepath ) );
    }

    public void ReregisterOpenFile( FilePath oldfilepath, FilePath newfilepath )
    {
      ExecuteChecked( () => engine.ReregisterOpenFile( oldfilepath, newfilepath ) );
    }

    public void ConfigureMode( bool loadModules, bool analyzeAllFilesAsOpen, bool delayWakeup, bool induceGC, bool honorSharedSettings )
    {
      ExecuteChecked( () => engine.ConfigureMode( loadModules, analyzeAllFilesAsOpen, delayWakeup, induceGC, honorSharedSettings ) );
    }

    public void Suspend()
    {
      ExecuteChecked( () => engine.Suspend() );
    }

    public void Resume()
    {
      ExecuteChecked( () => engine.Resume() );
    }

    public void Recheck()
    {
      ExecuteChecked( () => engine.Recheck() );
    }

    public void Shrink()
    {
      ExecuteChecked( () => engine.Shrink() );
    }

    public void ShrinkWorkingSet()
    {
      ExecuteChecked( () => engine.ShrinkWorkingSet() );
    }

    public void SynchronizeFilesystem()
    {
      ExecuteChecked( () => engine.SynchronizeFilesystem() );
    }

    public void RequestContext( SelectionContext context )
    {
      ExecuteChecked( () => engine.RequestContext( context ) );
    }

    public void QueueCommand( string commandIdentifier, IEngineData data )
    {
      ExecuteChecked( () => engine.QueueCommand( commandIdentifier, data ) );
    }

    public void PerformCommand( string commandIdentifier, SelectionContext context )
    {
      ExecuteChecked( () => engine.PerformCommand( commandIdentifier, context ) );
    }

    public void PerformCommandWitData( string commandIdentifier, SelectionContext context, IEngineData data )
    {
      ExecuteChecked( () => engine.PerformCommand( commandIdentifier, context, data ) );
    }

    public object PerformCommandAndWait( string commandIdentifier, SelectionContext context, IEngineData data )
    {
      // The engine's result goes back through the generic ExecuteChecked overload, so an engine
      // exception reaches the client as a fault rather than a return value.
      return ExecuteChecked( () => engine.PerformCommandAndWait( commandIdentifier, context, data ) );
    }

    public object PerformCommandWithTimeout( string commandIdentifier, SelectionContext context, IEngineData data, TimeSpan timeout )
    {
      return ExecuteChecked( () => engine.PerformCommandWithTimeout( commandIdentifier, context, data, timeout ) );
    }

    public void ContinueWithUserData( IContinuableEngineData data )
    {
      ExecuteChecked( () => engine.ContinueWithUserData( data ) );
    }

    public void StopCommand()
    {
      ExecuteChecked( () => engine.StopCommand() );
    }

    public string GetMetadataSignatureFileContent( string dllpath, string entrypath )
    {
      return ExecuteChecked( () => this.metadatareader.GetMetadataSignatureFileContent( dllpath, entrypath ) );
    }

    public Dictionary<PerformanceCounterSpec, long> QueryPerformanceCounters( ICollection<PerformanceCounterSpec> performanceCounters )
    {
      return ExecuteChecked( () => this.engine.QueryPerformanceCounters( performanceCounters ) );
    }

    public void SetLoggingVerboseEnabled( bool isVerboseEnabled )
    {
      ExecuteChecked( () =>
      {
        Common.Logger.IsVerboseEnabled = isVerboseEnabled;
      } );
    }

    public void UserSettingsChanged()
    {
      ExecuteChecked( () =>
      {
        // The cache is cleared before the engine is told that settings changed.
        if( settingsService != null ) settingsService.ClearCache();
        engine.UserSettingsChanged();
      } );
    }

    public void VSFormatterSettingsChanged( VSFormatterOptions newVsFormatterOptions )
    {
      ExecuteChecked( () => engine.VSFormatterSettingsChanged( newVsFormatterOptions ) );
    }

    public void EnableCustomPerformanceCounters()
    {
      ExecuteChecked( () => engine.EnableCustomPerformanceCounters() );
    }

    public void SetMetadataCachePath( string cachePath )
    {
      ExecuteChecked( () => engine.SetMetadataCachePath( cachePath ) );
    }

    #endregion

    #region Execution handling

    /// <summary>
    /// Does the same counting and timing as DoExecuteChecked, but logs any exception and does not
    /// rethrow it, so the caller gets no fault.
    /// </summary>
    private void ExecuteCheckedOneWay( Action action )
    {
      lock( this ) pendingActions++;
      Stopwatch stopwatch = null;
      if( Common.Logger.IsVerboseEnabled )
      {
        // StackFrame(1) is the method that called this one, so its name is what gets logged.
        Common.Logger.LogVerbose( "Oneway action started: " + new StackFrame( 1 ).GetMethod().Name );
        stopwatch = Stopwatch.StartNew();
      }

      try
      {
        action();
      }
      catch( Exception e )
      {
        Common.Logger.LogException( e, "Exception in OneWay action" );
      }
      finally
      {
        int pending;
        // The decrement sits in finally, so the count is restored even when the action throws. The
        // new value is read under the same lock for the log line.
        lock( this ) pending = --this.pendingActions;
        if( Common.Logger.IsVerboseEnabled )
        {
          long elapsed = -1;
          if( stopwatch != null )
          {
            stopwatch.Stop();
            elapsed = stopwatch.ElapsedMilliseconds;
          }
          Common.Logger.LogVerbose( "Oneway action completed: " + new StackFrame( 1 ).GetMethod().Name +
              " elapsed: " + elapsed + " ms pending actions: " + pending );
        }
      }
    }

    /// <summary>
    /// Wraps the Action in a Func&lt;bool&gt; that returns true, so both overloads share the single
    /// implementation in DoExecuteChecked.
    /// </summary>
    private void ExecuteChecked( Action action )
    {
      DoExecuteChecked<bool>( () =>
      {
        action();
        return true;
      } );
    }

    private T ExecuteChecked<T>( Func<T> action )
    {
      return DoExecuteChecked<T>( () => action() );
    }

    /// <summary>
    /// Any exception from the action is wrapped in FaultException&lt;ExceptionInfo&gt;, so the WCF
    /// client receives a typed fault carrying the exception details and the channel itself is not
    /// faulted by an unhandled exception.
    /// </summary>
    private T DoExecuteChecked<T>( Func<T> action )
    {
      lock( this ) pendingActions++;
      Stopwatch stopwatch = null;
      if( Common.Logger.IsVerboseEnabled )
      {
        // For Recheck, frame 0 is DoExecuteChecked, frame 1 is ExecuteChecked and frame 2 is
        // Recheck, so "Recheck" is logged.
        Common.Logger.LogVerbose( "Action started: " + new StackFrame( 2 ).GetMethod().Name );
        stopwatch = Stopwatch.StartNew();
      }

      try
      {
        return action();
      }
      catch( Exception e )
      {
        throw new FaultException<ExceptionInfo>( new ExceptionInfo( e ), "Exception in engine" );
      }
      finally
      {
        int pending;
        lock( this ) pending = --this.pendingActions;
        if( Common.Logger.IsVerboseEnabled )
        {
          // Elapsed stays -1 when verbose logging was turned on while the action ran, because no
          // stopwatch was started.
          long elapsed = -1;
          if( stopwatch != null )
          {
            stopwatch.Stop();
            elapsed = stopwatch.ElapsedMilliseconds;
          }
          Common.Logger.LogVerbose( "Action completed: " + new StackFrame( 2 ).GetMethod().Name +
              " elapsed: " + elapsed + " ms pending actions: " + pending );
        }
      }
    }
    #endregion

    #region Other

    /// <summary>
    /// The operation only logs, so a call that returns without error shows the channel is working.
    /// </summary>
    public void Ping()
    {
      Common.Logger.LogSilently( "Ping received" );
    }

    public void PingOneWay()
    {
      Common.Logger.LogSilently( "PingOneWay received" );
    }

    #endregion

    private void Callback_Faulted( object sender, EventArgs e )
    {
      Common.JC.Try( () =>
      {
        // A fault during shutdown is expected and is ignored. Otherwise the server exits, because
        // it can no longer reach the client.
        if( !CodeAnalysisServer.ShutdownInProgress )
        {
          Common.Logger.LogSilently( "Callback channel faulted. Exiting server." );
          Environment.Exit( -1 );
        }
      } );
    }

    private void Callback_Closed( object sender, EventArgs e )
    {
      Common.JC.Try( () =>
      {
        // ConnectionClosed is set before the shutdown check, so during shutdown it still releases
        // DataHandlerProxy, which waits on it before exiting with 0.
        CodeAnalysisServer.ConnectionClosed.Set();
        if( !CodeAnalysisServer.ShutdownInProgress )
        {
          Common.Logger.LogSilently( "Callback channel closed. Exiting server." );
          Environment.Exit( -1 );
        }
      } );
    }
  }
}
