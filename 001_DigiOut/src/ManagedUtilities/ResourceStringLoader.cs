using System.Resources;
using System.Globalization;
using System.Reflection;

namespace ManagedUtilities {
/// <summary>
/// Helper class to load resource strings in a given language.
/// </summary>

public class ResourceStringLoader {
	protected int mLCID;
	protected string mResFile;
	
	public ResourceStringLoader (int lcid, string resFile) {
		mLCID = lcid;
		mResFile = resFile;
	}

	// Load a resource string from resources specified
	//
	public string LoadString(string resId) {
		System.Resources.ResourceManager res = null;
		System.Globalization.CultureInfo info = null;

		// A new ResourceManager is built on each call, and the base name is resolved against the
		// executing assembly.
		res = new System.Resources.ResourceManager(this.mResFile, Assembly.GetExecutingAssembly());
		info = CultureSetter.GetCultureInfo(this.mLCID);

		// Gets the string for the stored lcid without touching the thread's culture; a missing id
		// gives null.
		string result = res.GetString(resId, info);
		return result;
	}

	 // Load specified resource_id in specified language
	 //
	 static public string LoadString(int lcid, string resFile, string resId) {
		System.Resources.ResourceManager res = null;
		System.Globalization.CultureInfo info = null;
		
		// Same lookup as the instance method, with the language and resource file passed in per
		// call.
		res = new System.Resources.ResourceManager(resFile, Assembly.GetExecutingAssembly());
		info = CultureSetter.GetCultureInfo(lcid);

		string result = res.GetString(resId, info);
		return result;
	}
}
}
