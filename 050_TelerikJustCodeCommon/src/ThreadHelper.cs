/*
 * Runs work on the user-interface thread through an adapter that SetAdapter must supply before any
 * other call. The typed Invoke and InvokeFunc overloads all lead to one blocking Invoke, which
 * wraps the delegate with GetCheckedFunc and returns its result. The BeginInvoke overloads all
 * lead to one queued path, which wraps it with GetCheckedAction. Both wrappers check the
 * isShutDown flag again under syncLock when they actually run, so work queued before ShutDown is
 * dropped. They also log any exception from the delegate instead of rethrowing it.
 */
using System;
using System.Windows.Threading;
using Telerik.JustCode.Logging;

namespace Telerik.JustCode.Common
{
	public abstract class ThreadHelperAdapter
	{
		public abstract void SetDispatcher(Dispatcher dispatcher);
		public abstract bool CheckAccess();
		public abstract void BeginInvoke(Action action);
		public abstract void BeginInvoke(Action action, DispatcherPriority priority);
		public abstract void Invoke(Action action);
		public abstract object Invoke(Func<object> func);
	}

	public static class UIThreadHelper
	{
		/// <summary>
		/// Null until SetAdapter runs, and every non-shutdown path dereferences it, so an earlier
		/// call throws NullReferenceException.
		/// </summary>
		static ThreadHelperAdapter threadHelperAdapter;
		public static UIThreadScheduler UIThreadScheduler => UIThreadScheduler.Instance;

		public static void SetAdapter(ThreadHelperAdapter adapter)
		{
			threadHelperAdapter = adapter;
		}

		public static bool CheckAccess()
		{ 
			return threadHelperAdapter.CheckAccess();
		}

		/// <summary>
		/// Calls to this method, including evaluation of their arguments, vanish from builds
		/// without DEBUG defined; unlike VerifyOnUIThread it only logs.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		public static void AssertOnUIThread()
		{
			if (!CheckAccess())
			{
				Logger.LogError("Assert Failiure: Code is expected to run on the UI thread.");
			}
		}

		public static void VerifyOnUIThread()
		{
			if (!CheckAccess())
			{
				throw new InvalidOperationException("Code is expected to run on the UI thread.");
			}
		}

		public static void Invoke(Action action)
		{
			// The cast selects the Delegate, params object[] overload; without it the call would
			// bind to this same overload and recurse.
			Invoke((Delegate)action);
		}

		public static void Invoke<T>(Action<T> action, T arg)
		{
			Invoke((Delegate)action, arg);
		}

		public static void Invoke<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
		{
			Invoke((Delegate)action, arg1, arg2);
		}

		public static void Invoke<T1, T2, T3>(Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
		{
			Invoke((Delegate)action, arg1, arg2, arg3);
		}

		public static void Invoke<T1, T2, T3, T4>(Action<T1, T2, T3, T4> action, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
		{
			Invoke((Delegate)action, arg1, arg2, arg3, arg4);
		}

		public static TResult InvokeFunc<TResult>(Func<TResult> func)
		{
			return ResultOrDefault<TResult>(Invoke(func));
		}

		public static TResult InvokeFunc<T, TResult>(Func<T, TResult> func, T arg)
		{
			return ResultOrDefault<TResult>(Invoke(func, arg));
		}

		public static TResult InvokeFunc<T1, T2, TResult>(Func<T1, T2, TResult> func, T1 arg1, T2 arg2)
		{
			return ResultOrDefault<TResult>(Invoke(func, arg1, arg2));
		}

		public static TResult InvokeFunc<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> func, T1 arg1, T2 arg2, T3 arg3)
		{
			return ResultOrDefault<TResult>(Invoke(func, arg1, arg2, arg3));
		}

		public static TResult InvokeFunc<T1, T2, T3, T4, TResult>(Func<T1, T2, T3, T4, TResult> func, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
		{
			return ResultOrDefault<TResult>(Invoke(func, arg1, arg2, arg3, arg4));
		}

		/// <summary>
		/// The result is null after ShutDown or when the delegate threw, and then default(TResult)
		/// is returned, since unboxing null into a value-type TResult would throw.
		/// </summary>
		static TResult ResultOrDefault<TResult>(object result)
		{
			return result == null ? default(TResult) : (TResult)result;
		}

		/// <summary>
		/// Every read of isShutDown and the write in ShutDown go through this lock, so a flag set
		/// on one thread is seen by the next check on another.
		/// </summary>
		static readonly object syncLock = new object();

		/// <summary>
		/// This method makes sure to execute the delegate in the Main thread.
		/// Returns null if the helper has been shut down.
		/// </summary>
		public static object Invoke(Delegate del, params object[] args)
		{
			bool shutDown;
			// The flag is copied and the lock released before the blocking adapter call, so the
			// wrapper's own check on the UI thread can take the lock.
			lock (syncLock)
			{
				shutDown = isShutDown;
			}

			if (!shutDown)
			{
				Func<object> framedAction = GetCheckedFunc(del, false, null, args);
				return threadHelperAdapter.Invoke(framedAction);
			}
			return null;
		}

		/// <summary>
		/// This is the same as BeginInvoke(action, DispatcherPriority.Normal).
		/// </summary>
		public static void BeginInvoke(Action action)
		{
			BeginInvoke(action, DispatcherPriority.Normal);
		}

		/// <summary>
		/// This method makes sure to execute the delegate in the Main thread with the provided DispatcherPriority.
		/// 
		/// caller stacktrace is captured when verbose logging is enabled and if an exception ocured in the delegate, the caller stacktrace is written to the error log
		/// </summary>
		public static void BeginInvoke(Action action, DispatcherPriority priority)
		{
			BeginInvoke(action, priority, false);
		}

		public static void BeginInvoke(Delegate del, params object[] args)
		{
			BeginInvoke(del, DispatcherPriority.Normal, args);
		}

		public static void BeginInvoke(Delegate del, DispatcherPriority priority, params object[] args)
		{
			BeginInvoke(del, priority, false, args);
		}

		public static void BeginInvoke(Delegate del, bool logExceptionsSilently, params object[] args)
		{
			BeginInvoke(del, DispatcherPriority.Normal, logExceptionsSilently, args);
		}

		/// <summary>
		/// This method makes sure to execute the delegate in the Main thread with the provided DispatcherPriority.
		/// </summary>
		public static void BeginInvoke(Delegate del, DispatcherPriority priority, bool logExceptionsSilently, params object[] args)
		{
			lock (syncLock)
			{
				// Returning early skips the stack capture and the queuing; the wrapper still
				// checks again, because ShutDown may run while the action waits in the queue.
				if (isShutDown)
				{
					return;
				}
			}

			System.Diagnostics.StackTrace st = null;
			// The queued action later runs on an unrelated dispatcher stack, so the caller's
			// stack, with file and line data, is captured here, but only when verbose logging is
			// on.
			if (Logger.IsVerboseEnabled)
			{
				st = new System.Diagnostics.StackTrace(true);
			}

			Action checkedAction = GetCheckedAction(del, logExceptionsSilently, st, args);
			BeginInvokeChecked(checkedAction, priority);
		}

		static void BeginInvokeChecked(Action action, DispatcherPriority priority)
		{
			threadHelperAdapter.BeginInvoke(action, priority);
		}

		static Action GetCheckedAction(Delegate del, bool logExceptionsSilently, System.Diagnostics.StackTrace outerStacktrace, object[] args)
		{
			return () =>
			{
				// Work queued before ShutDown is discarded when the dispatcher reaches it.
				lock (syncLock)
				{
					if (isShutDown)
					{
						return;
					}
				}

				try
				{
					// DynamicInvoke wraps an exception from the delegate in
					// TargetInvocationException, and it also throws here when the number or types
					// of the arguments do not match; both cases reach the catch below.
					del.DynamicInvoke(args);
				}
				catch (Exception exc)
				{
					if (null != outerStacktrace)
					{
						string message = "Exception while invoking in UI thread. Outer stacktrace: " + outerStacktrace;
						if (logExceptionsSilently)
							Logger.LogSilently(exc, message);
						else
							Logger.LogException(exc, message);
					}
					else
					{
						if (logExceptionsSilently)
							Logger.LogSilently(exc);
						else
							Logger.LogException(exc);
					}
				}
			};
		}

		/// <summary>
		/// Works like GetCheckedAction but returns the delegate's result, or null when shut down or
		/// when the delegate threw.
		/// </summary>
		static Func<object> GetCheckedFunc(Delegate del, bool logExceptionsSilently, System.Diagnostics.StackTrace outerStacktrace, object[] args)
		{
			return () =>
			{
				lock (syncLock)
				{
					if (isShutDown)
					{
						return null;
					}
				}

				try
				{
					return del.DynamicInvoke(args);
				}
				catch (Exception exc)
				{
					if (null != outerStacktrace)
					{
						string message = "Exception while invoking in UI thread. Outer stacktrace: " + outerStacktrace;
						if (logExceptionsSilently)
							Logger.LogSilently(exc, message);
						else
							Logger.LogException(exc, message);
					}
					else
					{
						if (logExceptionsSilently)
							Logger.LogSilently(exc);
						else
							Logger.LogException(exc);
					}
				}
				return null;
			};
		}

		/// <summary>
		/// Only ShutDown writes this flag and nothing clears it, so the helper stays inert for the
		/// rest of the process.
		/// </summary>
		static bool isShutDown = false;
		public static void ShutDown()
		{
			lock (syncLock)
			{
				isShutDown = true;
			}
		}
	}
}
