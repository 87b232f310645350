// Stand-in for the ERP platform's exceptions (Kingdee.K3.KDException and its kinds).
using System;

namespace Kingdee.K3
{
    public class KDException : Exception
    {
        public KDException(string code, string message) : base(message) { }
        public KDException(string code, string source, string message) : base(message) { Source = source; }
    }

    /// <summary>A database failure: the code, the failing statement or source, and the message.</summary>
    public class KDExceptionDatabase : KDException
    {
        public KDExceptionDatabase(string code, string source, string message) : base(code, source, message) { }
    }

    /// <summary>Input the user gave that does not hold.</summary>
    public class KDExceptionValidate : KDException
    {
        public KDExceptionValidate(string code, string message) : base(code, message) { }
    }

    /// <summary>A message shown to the user as it is.</summary>
    public class KDExceptionPrompt : KDException
    {
        public KDExceptionPrompt(string code, string message) : base(code, message) { }
    }
}
