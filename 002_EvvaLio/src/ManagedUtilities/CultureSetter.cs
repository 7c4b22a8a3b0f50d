using System;
using System.Globalization;
using System.Threading;

namespace ManagedUtilities
{
	/// <summary>
	/// Sets the culture of the current thread and restores the original one on dispose.
	/// </summary>
	public class CultureSetter : IDisposable
	{
		public CultureSetter(int lcid)
		{
			mCulture = new CultureInfo(lcid);
			// The originals are captured before the switch so that Dispose can put them back; the
			// constructor has already changed the thread when it returns.
			mOrigCulture = Thread.CurrentThread.CurrentCulture;
			mOrigUICulture = Thread.CurrentThread.CurrentUICulture;

			// Both the formatting culture and the resource lookup culture are set to the same
			// LCID.
			Thread.CurrentThread.CurrentCulture = mCulture;
			Thread.CurrentThread.CurrentUICulture = mCulture;
		}

		private void RestoreCulture()
		{
			Thread.CurrentThread.CurrentCulture = mOrigCulture;
			Thread.CurrentThread.CurrentUICulture = mOrigUICulture;
		}

		/// <summary>
		/// Build a CultureInfo object from an LCID.
		/// </summary>
		/// <param name="lcid">Language code identifier</param>
		/// <returns>CultureInfor object built from LCID.</returns>
		public static CultureInfo GetCultureInfo(int lcid)
		{
			return new System.Globalization.CultureInfo(lcid);
		}
		
		#region Private Methods and Member Variables
		// Member Variables
		protected CultureInfo mCulture;
		protected CultureInfo mOrigCulture;
		protected CultureInfo mOrigUICulture;
		#endregion

		#region Protected methods and member variables
		/// <summary>
		/// Restoration only happens on the disposing path, so the thread keeps the new culture
		/// unless Dispose is called on the same thread, typically through a using block.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{ // Always dispose
				Thread.CurrentThread.CurrentCulture = mOrigCulture;
				Thread.CurrentThread.CurrentUICulture = mOrigUICulture;
			}
			else
			{ // dispose called from finalizer

			}
		}
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion


	}
}
