/*
 * Declares a contract of three parameterless steps; only the pre-run step returns a bool.
 */
namespace ObRun.ObMain
{
    public interface ObRunnable
    {
        bool ObPreRun();
        void ObRun();
        void ObPostRun();
    }
}
