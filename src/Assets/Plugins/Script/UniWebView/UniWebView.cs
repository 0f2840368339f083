/*
 * Gives the clipboard through UniClipboard.value, which forwards to PC.clipBoard. That property
 * reads and writes Unity's static GUIUtility.systemCopyBuffer through reflection and caches the
 * PropertyInfo after the first lookup. UniWebViewHelper returns fixed screen values and builds
 * asset URLs.
 */
using System;
using UnityEngine;


namespace UniClipboardHelper {
    public class PC{
        /// <summary>
        /// Holds the cached reflection handle, so the property is looked up only once.
        /// </summary>
        static System.Reflection.PropertyInfo m_systemCopyBufferProperty = null;

        static System.Reflection.PropertyInfo GetSystemCopyBufferProperty() {
            if(m_systemCopyBufferProperty == null) {
                Type T = typeof(GUIUtility);
                // The flags match only a static non-public property; if nothing matches, the next
                // line throws instead of caching null, so every later call repeats the lookup.
                m_systemCopyBufferProperty = T.GetProperty("systemCopyBuffer", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic );
                if(m_systemCopyBufferProperty == null) throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
            }
            
            return m_systemCopyBufferProperty;
        }
        
        public static string clipBoard {
            get {
                System.Reflection.PropertyInfo P = GetSystemCopyBufferProperty();
                // A null target is passed because the property is static; the result is cast
                // straight to string.
                return (string)P.GetValue(null, null);
            }	
            set {
                System.Reflection.PropertyInfo P = GetSystemCopyBufferProperty();
                P.SetValue(null, value, null);
            }
        }
    }
}

public static class UniClipboard
{
	public static string value { 
		get { 
			return UniClipboardHelper.PC.clipBoard;
		} 
		set {
			UniClipboardHelper.PC.clipBoard = value;
		}
	}    
}

public class UniWebViewHelper
{
	public static bool RunningOnRetinaIOS()
	{
		// Returns constant values whatever the device, as does screenScale below.
		return false;
	}	
	
	public static int screenHeight {
		get {
			return Screen.height;
		}
	}

	public static int screenWidth {
		get {
			return Screen.width;
		}
	}
	
	public static int screenScale {
		get {
			return 1;
		}
	}
	
	public static string streamingAssetURLForPath(string path)
	{
		return "file:///android_asset/" + path;
	}
}
