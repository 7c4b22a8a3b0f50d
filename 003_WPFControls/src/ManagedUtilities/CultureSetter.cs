/*
 * Switches the current thread's UI culture to the culture for a locale identifier when
 * constructed, and puts the previous UI culture back in the finalizer. GetCultureInfo builds a
 * CultureInfo from an identifier for other callers.
 */
using System.Globalization;

namespace ManagedUtilities
{
    public class CultureSetter
    {
        //======================================================================
        //
        protected CultureInfo mCulture;
        protected CultureInfo mOrigCulture;
        /// <summary>
        /// This is captured before the switch so the finalizer can restore it.
        /// </summary>
        protected CultureInfo mOrigUICulture;
        protected System.Threading.Thread mThread;

        //======================================================================
        //
        public CultureSetter( int lcid )
        {
            // If the identifier is not supported, this constructor throws before any culture is
            // changed.
            mCulture = new CultureInfo( lcid );
            mThread = System.Threading.Thread.CurrentThread;
            mOrigUICulture = mThread.CurrentUICulture;
            // Only the UI culture, which is used for resource lookup, is switched. The thread's
            // formatting culture stays as it was.
            System.Threading.Thread.CurrentThread.CurrentUICulture = mCulture;
        }

        //======================================================================
        //
        ~CultureSetter()
        {
            // The restore runs in the finalizer, at a time set by the garbage collector, on the
            // thread whose culture was changed.
            mThread.CurrentUICulture = mOrigUICulture;
        }

        //======================================================================
        //
        public static CultureInfo GetCultureInfo ( int lcid )
        {
            return new CultureInfo( lcid );
        }
    }
}
