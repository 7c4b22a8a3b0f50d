using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace ManagedUtilities
{
	/// <summary>
	/// Utility class which loads a localized string from a resource file
	/// </summary>
	public class ResourceStringLoader
	{
		#region Inner Classes
		#endregion

		#region Constants
		#endregion

		/// <summary>
		/// Create a ResourceStringLoader object with a specified locale and 
		/// localized resource file.
		/// </summary>
		/// <param name="lcid">The locale ID to load resource strings from.</param>
		/// <param name="resFile">The localized resource file.</param>
		public ResourceStringLoader(Int32 lcid, String resFile) // Constructor
		{
			// Only the values are stored; the resource manager is built on each LoadString call.
			mLCID = lcid;
			mResFile = resFile;
		}

		/// <summary>
		/// Get a localized string from a resource object.
		/// </summary>
		/// <param name="resId">The string ID.</param>
		/// <returns>The localized string.</returns>
		public String LoadString(String resId)
		{
			// The base name is resolved against the assembly holding this class, not the caller's
			// assembly.
			ResourceManager myResManager 
				= new ResourceManager(mResFile, 
				System.Reflection.Assembly.GetExecutingAssembly());
			
			CultureInfo ci = CultureSetter.GetCultureInfo(mLCID);
			// GetString returns null when the id has no entry for this culture or its fallbacks.
			return myResManager.GetString(resId, ci);
			
		}

		/// <summary>
		/// Load a string by LCID, resource DLL, and resource ID.
		/// </summary>
		/// <param name="lcid">The locale ID of the desired string.</param>
		/// <param name="resFile">The localized resource file.</param>
		/// <param name="resId">The resource string ID.</param>
		/// <returns>The localized resource string.</returns>
		public static String LoadString(Int32 lcid, String resFile, String resId)
		{
			// A new ResourceManager is built on every call, so repeated lookups pay that cost each
			// time.
			ResourceManager myResManager 
				= new ResourceManager(resFile, 
					System.Reflection.Assembly.GetExecutingAssembly());
			CultureInfo ci = CultureSetter.GetCultureInfo(lcid);
			return myResManager.GetString(resId, ci);
		}

		#region Data Members
		protected Int32 mLCID;
		protected String mResFile;
		#endregion 
	}
}
