using System;
using System.Globalization;
using System.Threading;

namespace ManagedUtilities {

/// <summary>
/// Helper class to set app culture, and restore original culture.
/// </summary>

public class CultureSetter : System.IDisposable {
	protected System.Globalization.CultureInfo mCulture;
	protected System.Globalization.CultureInfo mOrigCulture;
	protected System.Globalization.CultureInfo mOrigUICulture;

	/// <summary>
	/// Throws for an unknown lcid before the thread's culture is touched, so nothing needs
	/// restoring on failure.
	/// </summary>
	public CultureSetter(int lcid) {
		mCulture = new System.Globalization.CultureInfo(lcid);
		mOrigCulture = Thread.CurrentThread.CurrentCulture;
		mOrigUICulture = Thread.CurrentThread.CurrentUICulture;

		// Set culture for whatever's in scope
		//
		Thread.CurrentThread.CurrentCulture = mCulture;
		// Both formatting and UI (resource lookup) cultures are switched so designer strings and
		// number formats match.
		Thread.CurrentThread.CurrentUICulture = mCulture;
	}

	// Restore culture back to whatever we found
	//
	private void _Cleanup() {
		// Only runs from Dispose(true); there is no finalizer, so a CultureSetter that is never
		// disposed leaves the culture changed.
		Thread.CurrentThread.CurrentCulture = mOrigCulture;
		Thread.CurrentThread.CurrentUICulture = mOrigUICulture;
	}

	// Extract the specified culture
	//
	static public CultureInfo GetCultureInfo(int lcid) {
		System.Globalization.CultureInfo info = new System.Globalization.CultureInfo(lcid);
		return info;
	}
	
	protected virtual void Dispose(bool disposing) {
		if (disposing) {
			_Cleanup();
		}
	}

	public void Dispose() {
		Dispose(true);
		System.GC.SuppressFinalize(this);
	}
}
}
