/*
 * Looks up localized strings by resource name, using a locale identifier and a resource base name
 * fixed at construction.
 */
using System.Text;
using System.Resources;
using System.Reflection;

namespace ManagedUtilities
{
    public class ResourceStringLoader
    {
        //======================================================================
        //
        protected int mLCID;
        protected string mResFile;

        //======================================================================
        //
        public ResourceStringLoader( int lcid, string resFile )
        {
            mLCID = lcid;
            mResFile = resFile;
        }

        //======================================================================
        //
        protected static string LoadString( int lcid, string resFile, string resId )
        {
            // A new ResourceManager is built on each lookup. It reads resources embedded in the
            // assembly that contains this code, under the given base name.
            ResourceManager rm = new ResourceManager( resFile, Assembly.GetExecutingAssembly() );
            System.Globalization.CultureInfo ci = CultureSetter.GetCultureInfo( lcid );
            // GetString falls back through parent cultures and returns null when the name is found
            // nowhere.
            return rm.GetString( resId, ci );
        }

        //======================================================================
        //
        public string LoadString( string resId )
        {
            // Forwards to the static overload with the locale identifier and base name stored at
            // construction.
            return LoadString( mLCID, mResFile, resId );
        }

    }
}
