/*
 * Declares static entry points into native functions linked into the app itself, through which C#
 * code starts the analytics session, sets a version and logs plain, parameterised or timed events.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class FlurryBridge
{

		/// <summary>
		/// The "__Internal" library name makes Unity resolve these symbols inside the app's own
		/// binary rather than a separate dynamic library.
		/// </summary>
		[DllImport("__Internal", EntryPoint="_InitFlurry")]
	    public static extern void  _InitFlurry();
		
		[DllImport("__Internal", EntryPoint="_SetVersion")]
	    public static extern void _SetVersion(int version);
		
		[DllImport("__Internal", EntryPoint="_LogEvent")]
		public static extern void _LogEvent(string eventname);
		
		[DllImport("__Internal", EntryPoint="_LogEventWithParams")]		
		public static extern void _LogEventWithParams(string eventname, string keys, string values);
		
		[DllImport("__Internal", EntryPoint="_LogEventTimed")]
		public static extern void _LogEventTimed(string eventname);
		
		[DllImport("__Internal", EntryPoint="_EndTimeEvent")]
		public static extern void _EndTimeEvent(string eventname);
	
}
