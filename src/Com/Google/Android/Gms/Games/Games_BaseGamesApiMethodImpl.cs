using System;
using UnityEngine; 
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games
{
	/// <summary>
	/// Wrapper for Java class <c>com.google.android.gms.games.Games$BaseGamesApiMethodImpl</c>
	/// </summary>
	public class Games_BaseGamesApiMethodImpl<R> : global::Google.Developers.JavaObjWrapper where R:Com.Google.Android.Gms.Common.Api.Result 
	{
        #region Constants

        /// <summary>
        /// This is the JNI-style name: slashes separate packages and $ marks the nested class.
        /// </summary>
        private const string CLASS_NAME = "com/google/android/gms/games/Games$BaseGamesApiMethodImpl";

        #endregion

		/// <summary>
		/// Initializes a new instance of the Java class wrapper
		/// </summary>
		/// <param name="ptr">Pointer to unmanaged java object</param>
		public Games_BaseGamesApiMethodImpl (System.IntPtr ptr) :base(ptr)
        { 
        } 

        /// <summary>Constructor generated for class <c>com.google.android.gms.games.Games$BaseGamesApiMethodImpl</c></summary>
        public Games_BaseGamesApiMethodImpl (Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1) 
        { 
            // Builds the Java object through the base wrapper, passing the client as its only
            // constructor argument.
            CreateInstance(CLASS_NAME, new object[] {arg_GoogleApiClient_1}); 
                 
        }

	}
} //  namespace
