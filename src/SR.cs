/*
 * Fetches localized strings and objects from the resource table named after this class's namespace
 * plus ".Res" in its own assembly. Every public overload goes through GetLoader, which builds one
 * shared ResourceManager on first use. The formatting overloads fetch the raw text first and call
 * String.Format only when arguments are given. A missing resource yields null, and nothing is
 * formatted.
 */
namespace Agilent.TMFramework.InstrumentIO { 
    using System;
    using System.Resources;
    using System.Globalization;
    using System.Security;

    // Class to provide access to global resource strings.
    internal sealed class SR
    {
        /// <summary>
        /// Each constant is a resource key, and its text is exactly the name looked up in the
        /// table.
        /// </summary>
        internal const string InstrOnlySessionSupported = "InstrOnlySessionSupported";
        internal const string Arg_InvalidIndexCountCombo = "Arg_InvalidIndexCountCombo";
        internal const string Arg_MustBeGreaterThanZero = "Arg_MustBeGreaterThanZero";
        internal const string VisaResName_InvalidResourceName = "VisaResName_InvalidResourceName";
        internal const string VisaResName_UnknownResType = "VisaResName_UnknownResType";
        internal const string VisaResComparerArgEx_TypeNotString = "VisaResComparerArgEx_TypeNotString";
        internal const string VisaException_MessageFormat = "VisaException_MessageFormat";
        internal const string Ex_CantCallMethodOnSrqThread = "Ex_CantCallMethodOnSrqThread";
        internal const string ObjectDisposedException_MessageFormat = "ObjectDisposedException_MessageFormat";
        private ResourceManager m_rm;

        private static SR s_loader;

        
        private SR() 
        {            
            Type resourceType = GetType();            
            // For this namespace the base name becomes "Agilent.TMFramework.InstrumentIO.Res".
            String resourceName = resourceType.Namespace + ".Res";
            m_rm = new ResourceManager(resourceName, resourceType.Module.Assembly);
        }

        private static SR GetLoader()
        {
            // The outer check avoids the lock once the loader exists. The inner check stops two
            // threads that both saw null from each building a loader.
            if (s_loader == null)
            {
                lock (typeof(SR))
                {
                    if (s_loader == null)
                    {                       
                        s_loader = new SR();
                    }
                }
            }

            return s_loader;
        }

        public static String GetString(String name)
        {
            return GetString(null, name);            
        }

        public static String GetString(String name, params Object[] args) 
        {        
            return GetString(null, name, args);
        }

        public static String GetString(CultureInfo culture, String name) 
        {
            SR loader = GetLoader();
            // GetLoader never returns null, so this is only a guard; callers
            // still must handle a null string because the resource may be missing.
            if (loader == null) 
            {
                return null;
            }

            // A null culture makes ResourceManager use the current UI culture.
            return loader.m_rm.GetString(name, culture);
        }


        public static String GetString(CultureInfo culture, String name, params Object[] args) 
        {
            String str = GetString(culture, name);
            if (str == null) {
                return null;
            }
            // With no arguments, the text is returned as stored, so braces in it are never read as
            // format items.
            if (args != null && args.Length > 0) {
                str = String.Format(culture, str, args);
            }
            return str;
        }

        public static Object GetObject(String name)
        {
            return GetObject(null, name);
        }

        public static Object GetObject(CultureInfo culture, String name)
        {
            SR loader = GetLoader();
            if (loader == null)
            {
                return null;
            }

            // This returns non-string resources, or null when the name is absent.
            return loader.m_rm.GetObject(name, culture);
        }
    }
}
