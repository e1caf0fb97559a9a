/*
 * Classifies a web view failure by looking for known phrases in the error text. It also defines a
 * fixed set of error kinds as shared instances, compared by reference, whose readable name comes
 * from an explicit string cast.
 */
using System;

namespace com.calroRix.VkUnityPlugin
{
    public class WebViewError
    {
        public string FailedUrl {get;set;}
        public WebViewErrorType ErrorType = WebViewErrorType.UknownError;

        public WebViewError(string url, string error)
        {
            FailedUrl = url;

            // The cancel phrase is checked first; text that matches neither phrase keeps the
            // default unknown kind.
            if (error.Contains("Canceled by user"))
            {    
                ErrorType = WebViewErrorType.CanceledByUser;
            } else if (error.Contains("Network error"))
            {    
                ErrorType = WebViewErrorType.NetworkError;
            }

        }
    }

    public sealed class WebViewErrorType {
        private readonly string name;
        private readonly int value;

        /// <summary>
        /// Private, so the three static fields are the only instances that can exist.
        /// </summary>
        private WebViewErrorType(int value, String name){
            this.name = name;
            this.value = value;
        }

        public static readonly WebViewErrorType CanceledByUser = new WebViewErrorType(1, "Canceled by user");
   
        public static readonly WebViewErrorType NetworkError =  new WebViewErrorType(3, "Network error");

        public static readonly WebViewErrorType UknownError = new WebViewErrorType(4, "Undefined error");

        /// <summary>
        /// For example, (string)WebViewErrorType.NetworkError gives "Network error".
        /// </summary>
        public static explicit operator string(WebViewErrorType h)
        {
            return h.name;
        }

    }
}
