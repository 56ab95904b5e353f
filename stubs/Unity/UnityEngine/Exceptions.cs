// Stand-in for UnityEngine's UnityException and MissingReferenceException (Unity cannot be had here).
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
