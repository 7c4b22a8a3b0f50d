/*
 * Looks up localized strings for the data pad control in two resource tables chosen by the host's
 * locale ID. The loaders are static, so each valid host given to the constructor replaces them for
 * every instance, while a null or invalid host leaves them unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ManagedUtilities;
using WPFControlInterop;

namespace WPFControls.Resources
{
    public class DataPadControlStringLoader
    {
        static private string kMainStringResource = "WPFControls.StringResources.DataPadControlStrings";
        static private string kFunctionStringResource = "WPFControls.StringResources.DataPadFunctionHelpStrings";
    
        static private ResourceStringLoader mMainLoader;
        static private ResourceStringLoader mFunctionLoader;

        public DataPadControlStringLoader(IADIGridControlInterop host)
        {
            if (host == null || (! host.IsValid()))
                return;

            CultureSetter mCultureSet = new CultureSetter(System.Convert.ToInt32(host.GetLCID()));
            mMainLoader = new ResourceStringLoader(System.Convert.ToInt32(host.GetLCID()), kMainStringResource);
            mFunctionLoader = new ResourceStringLoader(System.Convert.ToInt32(host.GetLCID()), kFunctionStringResource);
        }

        public string GetStringFromResource(string resID)
        {
            // Until an instance is built with a valid host, both loaders are null and every lookup
            // returns null.
            if (mMainLoader == null || mFunctionLoader == null)
                return null;

            if (resID == System.String.Empty)
                return "";

            string localString = mMainLoader.LoadString(resID);
            // The function help table is the fallback, and its result is returned even when null
            // or empty.
            if (System.String.IsNullOrEmpty(localString))
               localString = mFunctionLoader.LoadString(resID);

            return localString;
        }

    }
}
