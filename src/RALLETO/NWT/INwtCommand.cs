/*
 * Command callbacks: Start receives the port; other members take data, errors and timer ticks.
 */
namespace RALLETO.NWT
{
    interface INwtCommand
    {
        void Start(INwtPort port);
        void OnReceive(byte[] data);
        void OnError();
        void OnTimer();
    }
}
