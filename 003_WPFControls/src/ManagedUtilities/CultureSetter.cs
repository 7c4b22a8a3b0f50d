using System.Globalization;

namespace ManagedUtilities
{
    public class CultureSetter
    {
        //======================================================================
        //
        protected CultureInfo mCulture;
        protected CultureInfo mOrigCulture;
        protected CultureInfo mOrigUICulture;

        //======================================================================
        //
        public CultureSetter( int lcid )
        {
            mCulture = new CultureInfo( lcid );
            mOrigUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // Only the UI culture is switched. The formatting culture is left unchanged, and
            // mOrigCulture is never assigned.
            System.Threading.Thread.CurrentThread.CurrentUICulture = mCulture;
        }

        //======================================================================
        //
        ~CultureSetter()
        {
            // The restore runs in the finalizer, on the finalizer thread and at a time set by the
            // garbage collector, not on the thread whose culture was changed.
            System.Threading.Thread.CurrentThread.CurrentUICulture = mOrigUICulture;
        }

        //======================================================================
        //
        public static CultureInfo GetCultureInfo ( int lcid )
        {
            return new CultureInfo( lcid );
        }
    }
}
