// Stand-in for UnityEngine's AndroidJavaClass and AndroidJavaObject; unreachable off Android (Unity cannot be had here).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public T Call<T>(string methodName, params object[] args)
        {
            throw new NotSupportedException("AndroidJavaObject." + methodName + " needs Android");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
            throw new NotSupportedException("AndroidJavaClass." + methodName + " needs Android");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw new NotSupportedException("AndroidJavaClass." + methodName + " needs Android");
        }
    }
}
