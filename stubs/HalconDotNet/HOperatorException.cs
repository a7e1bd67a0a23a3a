// Stand-in for HALCON's operator exception, thrown where HALCON raises an error.
using System;

namespace HalconDotNet
{
    public class HOperatorException : Exception
    {
        public HOperatorException(string message) : base(message)
        {
        }
    }
}
