/*
 * Shared pipe name that clients and servers pass to their constructors.
 */
namespace Jalnetro.Components.InterprocessCommunication
{
    public static class PipeNames
    {
        public const string EWP = "EWP_Pipe";
    }
}
