/*
 * Opens a web collaboration address in a browser after validating it as an absolute http or https
 * URL. If the shell start fails with a Win32Exception, it retries with a named browser executable;
 * any other exception is swallowed.
 */
using System;
using System.Diagnostics;

namespace VALTETIA.CommsDispatcher
{
    internal class BrowserBasedWebCollaboration : IWebCollaboration
    {
        public void Start( string url )
        {
            if( string.IsNullOrEmpty(url) )
            {   throw new ArgumentNullException( "url" );   }

            Uri uri;
            // Any other scheme, or a relative address, throws before anything is launched.
            if( !Uri.TryCreate( url, UriKind.Absolute, out uri ) ||
                ( uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps ) )
            {   throw new ArgumentException( "url must be an absolute http or https address", "url" );   }

            // AbsoluteUri is the normalised form that Uri produces, not the caller's original
            // text.
            string webAddress = uri.AbsoluteUri;

            try
            {   Process.Start( webAddress );  }
            catch( Exception ex )
            {
                if( ex is System.ComponentModel.Win32Exception ) // https://social.msdn.microsoft.com/Forums/vstudio/en-US/260c7b66-9cab-4489-b286-45398a1162c9/how-to-force-microsoft-internet-explorer-to-open-up-new-chromeless-window?forum=csharpgeneral
                {   Process.Start( "IExplore.exe", webAddress );  }
            }
        }
    }
}
