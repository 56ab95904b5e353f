/*
 * Gives static read and write access to the system clipboard text through
 * GUIUtility.systemCopyBuffer, and can also fetch that property by reflection, caching the found
 * PropertyInfo in a static field.
 */
using System.Reflection;

public class ClipboardHelper
{
    static PropertyInfo GetSystemCopyBufferProperty()
    {
        // The lookup runs only while the cache is empty; once found, later calls reuse it.
        if (m_systemCopyBufferProperty == null)
        {
            var guiUtilityType = typeof(UnityEngine.GUIUtility);

            m_systemCopyBufferProperty = guiUtilityType.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
            // A missing property throws here instead of handing null back to the caller.
            if (m_systemCopyBufferProperty == null)
            {
                throw new System.Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
            }
        }
 
        return m_systemCopyBufferProperty;
    }

    public static string clipBoard
    {
        get
        {
            return UnityEngine.GUIUtility.systemCopyBuffer;
        }
        set
        {
 			UnityEngine.GUIUtility.systemCopyBuffer = value;
        }
    }

    static PropertyInfo m_systemCopyBufferProperty = null;
}
