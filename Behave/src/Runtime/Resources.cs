using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Behave.Runtime
{
    /// <summary>
    /// Contains references to resources and generic runtime helper methods.
    /// </summary>
    public class Resources
    {
        #region Delegate Handling

        /// <summary>
        ///     Clears either a whole delegate or a relative to a specific target.
        /// </summary>
        /// <param name="del">The reference to the delegate to clear.</param>
        /// <param name="target">
        ///     The target to clear or null to clear the whole delegate.
        /// </param>
        /// <typeparam name="T">The delegate type.</typeparam>
        public static void ClearDelegate<T>(ref T del, object target = null) where T : class
        {
            // Any T that is not a delegate, or a null reference, falls through and leaves the
            // reference untouched.
            var myDelegate = del as Delegate;
            if (myDelegate != null)
            {
                // Each subscriber of a multicast delegate has its own target; only those of the
                // given target are removed.
                if (target == null)
                {
                    del = null;
                }
                else
                {
                    foreach (var handler in myDelegate.GetInvocationList())
                    {
                        if (handler.Target == target)
                        {
                            myDelegate = Delegate.Remove(myDelegate, handler);
                        }
                    }
                    del = myDelegate as T;
                }
            }
        }

        #endregion

        #region Byte Resources

        /// <summary>
        /// Gets a stream from an embedded byte resource in the Behave assembly.
        /// </summary>
        /// <param name="resourceName">The name of the resource to retrieve.</param>
        /// <param name="assembly">The assembly to retrieve the resource from. Omit or specify null to use Behave assembly.</param>
        public static Stream GetResourceStream(string resourceName, Assembly assembly)
        {
            // GetExecutingAssembly is the assembly holding this method, so a null assembly
            // resolves to the Behave assembly whoever the caller is.
            if (assembly == null) assembly = Assembly.GetExecutingAssembly();

            // Returns null rather than throwing when no resource of that name exists;
            // GetByteResource turns that into an ArgumentException.
            return assembly.GetManifestResourceStream(resourceName);
        }

        /// <summary>
        /// Gets a stream from an embedded byte resource in the Behave assembly.
        /// </summary>
        /// <param name="resourceName">The name of the resource to retrieve.</param>
        public static Stream GetResourceStream(string resourceName)
        {
            return GetResourceStream(resourceName, null);
        }

        /// <summary>
        /// Gets the byte content from an embedded byte resource in an assembly.
        /// </summary>
        /// <param name="resourceName">The name of the resource to retrieve.</param>
        /// <param name="assembly">The assembly to retrieve the resource from. Omit or specify null to use Behave assembly.</param>
        public static byte[] GetByteResource(string resourceName, Assembly assembly)
        {
            Stream stream = GetResourceStream(resourceName, assembly);

            if (stream == null)
            {
                throw new ArgumentException("Invalid resource name: " + resourceName);
            }

            // The whole resource is read into one buffer sized from the stream length, so this
            // only works for seekable streams under 2 GB.
            var buffer = new byte[stream.Length];
            // A single Read call is trusted to fill the buffer; the returned count is not checked.
            stream.Read(buffer, 0, (int) stream.Length);
            // Closed by hand rather than with using, so an exception in Read leaves the stream
            // open.
            stream.Close();

            return buffer;
        }

        /// <summary>
        /// Gets the byte content from an embedded byte resource in the Behave assembly.
        /// </summary>
        /// <param name="resourceName">The name of the resource to retrieve.</param>
        public static byte[] GetByteResource(string resourceName)
        {
            return GetByteResource(resourceName, null);
        }

        #endregion

        #region Messages

        /// <summary>
        /// Returns the current engine time in seconds, if any.
        /// </summary>
        /// <value>The time.</value>
        public static float Time
        {
            get { return UnityEngine.Time.time; }
        }

        /// <summary>
        /// Wraps logging to Unity log.
        /// </summary>
        /// <param name="message">The message to log as standard log.</param>
        /// <param name="objects">An optional list of parameters to be substituted into the message.</param>
        public static void Log(string message, params object[] objects)
        {
            // Formatting is skipped when no arguments are given, so a message containing literal
            // braces is logged as is instead of throwing a FormatException.
            if (objects.Length > 0)
            {
                message = string.Format(message, objects);
            }

            Debug.Log(message);
        }

        /// <summary>
        /// Wraps logging to Unity log.
        /// </summary>
        /// <param name="message">The message to log as the warning.</param>
        /// <param name="objects">An optional list of parameters to be substituted into the message.</param>
        public static void LogWarning(string message, params object[] objects)
        {
            // Same rule as Log: braces are only interpreted when arguments are passed.
            if (objects.Length > 0)
            {
                message = string.Format(message, objects);
            }

            Debug.LogWarning(message);
        }

        /// <summary>
        /// Wraps logging to Unity log.
        /// </summary>
        /// <param name="message">The message to log as error.</param>
        /// <param name="objects">An optional list of parameters to be substituted into the message.</param>
        public static void LogError(string message, params object[] objects)
        {
            // Same rule as Log: braces are only interpreted when arguments are passed.
            if (objects.Length > 0)
            {
                message = string.Format(message, objects);
            }

            Debug.LogError(message);
        }
        
        #endregion
        
        #region Textures

        /// <summary>
        /// Gets and initializes a Texture2D resource embedded in the assembly.
        /// </summary>
        /// <param name="resourceName">The name of the resource to retrieve.</param>
        /// <param name="assembly">The assembly to retrieve the resource from. Omit or specify null to use the core assembly.</param>
        public static Texture2D GetTextureResource(string resourceName, Assembly assembly)
        {
            // The 4x4 size is only a placeholder; LoadImage resizes the texture to the decoded
            // image dimensions.
            var result = new Texture2D(4, 4);
            var bytes = GetByteResource(resourceName, assembly);
            result.LoadImage(bytes);
            return result;
        }

        /// <summary>
        /// Gets the texture resource embedded in the Behave assembly.
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        public static Texture2D GetTextureResource(string resourceName)
        {
            // Passes the assembly that declares Resources explicitly instead of null; both resolve
            // to the Behave assembly.
            return GetTextureResource(resourceName, typeof(Resources).Assembly);
        }

        /// <summary>
        /// Gets the logo.
        /// </summary>
        /// <value>The logo.</value>
        public static Texture2D Logo
        {
            get
            {
                // Lazily loaded once and cached; Unity's overloaded null check also reloads it if
                // the texture has been destroyed.
                if (s_Logo == null)
                {
                    s_Logo = GetTextureResource("Logo.png");
                }

                return s_Logo;
            }
        }
        private static Texture2D s_Logo;

        #endregion

        #region Versioning

        /// <summary>
        /// Gets the core version.
        /// </summary>
        /// <value>The core version.</value>
        public static string Version
        {
            get
            {
                // Combines the short version and the ID, e.g. "2.3.4 (a5402fc)".
                return VersionShort + " (" + VersionID + ")";
            }
        }

        /// <summary>
        /// Gets the short form core version without commit ID.
        /// </summary>
        /// <value>The core version.</value>
        public static string VersionShort
        {
            get
            {
                return "2.3.4";
            }
        }

        /// <summary>
        /// Gets an array of the version digits as individual strings.
        /// </summary>
        /// <value>The version digits.</value>
        public static string[] VersionDigits
        {
            get
            {
                // Splits on dots, so "2.3.4" gives { "2", "3", "4" }.
                return VersionShort.Split('.');
            }
        }

        /// <summary>
        /// Gets the core version ID.
        /// </summary>
        /// <value>The version ID.</value>
        public static string VersionID
        {
            get
            {
                return "a5402fc";
            }
        }

        /// <summary>
        /// Gets the core version mark.
        /// </summary>
        /// <value>The version mark.</value>
        public static string VersionMark
        {
            get
            {
                return string.Empty;
            }
        }

        #endregion

        #region Relevant Info

        /// <summary>
        /// Gets the Behave URL.
        /// </summary>
        /// <value>The URL.</value>
        public static string URL
        {
            get { return "PriroVex.example/Behave"; }
        }

        /// <summary>
        /// Gets the license message.
        /// </summary>
        /// <value>The license message.</value>
        public static string LicenseMessage
        {
            get { return "This version of Behave is licensed under the Unity Asset Store EULA for editor extensions."; }
        }

        /// <summary>
        /// Gets the license URL.
        /// </summary>
        /// <value>The license URL.</value>
        public static string LicenseURL
        {
            get { return "Unity3D.com/company/legal/as_terms"; }
        }

        /// <summary>
        /// Gets the community URL.
        /// </summary>
        /// <value>The community URL.</value>
        public static string CommunityURL
        {
            get { return "community.prirovex.example/"; }
        }

        /// <summary>
        /// Gets the online documentation URL.
        /// </summary>
        /// <value>The URL.</value>
        public static string DocumentationURL
        {
            get { return "community.prirovex.example/documentation/behave/"; }
        }

        /// <summary>
        /// Gets the news URL.
        /// </summary>
        /// <value>The news URL.</value>
        public static string NewsURL
        {
            get { return "community.prirovex.example/news"; }
        }

        /// <summary>
        /// Whether or not to refer to a locally served documentation. This serves as the default debug value when first using Behave.
        /// </summary>
        /// <value><c>true</c> if local documentation; otherwise, <c>false</c>.</value>
        internal static bool LocalDocumentation { get { return false; } }

        /// <summary>
        /// Gets a value indicating whether the welcome window should be ignored by default when first using Behave.
        /// </summary>
        /// <value><c>true</c> if ignore welcome; otherwise, <c>false</c> for showing the welcome window after the first launch.</value>
        internal static bool IgnoreWelcome { get { return false; } }

        /// <summary>
        /// Gets a value indicating whether analytics should be disabled by default when first using Behave.
        /// </summary>
        /// <value><c>true</c> if the analytics should be disabled; otherwise, <c>false</c> to have the analytis enabled per default for first time users.</value>
        internal static bool DisableAnalytics { get { return false; } }

        /// <summary>
        /// Gets the product thank list.
        /// </summary>
        /// <value>People and organizations to thank.</value>
        public static string Thanks
        {
            get { return "Jane Doe, Mary Major, family and friends, Unity Technologies, aiGameDev.com, John Roe, the unity community and the creatures of the #unity3d Freenode IRC channel"; }
        }

        /// <summary>
        /// Gets the copyright notice.
        /// </summary>
        /// <value>The copyright notice.</value>
        public static string Copyright
        {
            get { return "Copyright (C) John Doe - PriroVex 2014"; }
        }

        #endregion
    }
}
