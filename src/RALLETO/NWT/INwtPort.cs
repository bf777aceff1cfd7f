/*
 * Port contract: Send returns a success flag; OnFinished reports a command's outcome.
 */
namespace RALLETO.NWT
{
    interface INwtPort
    {
        bool Send(byte[] data);
        void OnFinished(INwtCommand command, bool success);
    }
}
