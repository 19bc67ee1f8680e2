/*
 * Groups one database diagnostic as three strings: SQL state, message and native error.
 */
namespace ObRun.ObDatabase
{
    public struct ObDBDiagnostic
    {
        public string SQLState;
        public string Message;
        public string NativeError;
    }
}
