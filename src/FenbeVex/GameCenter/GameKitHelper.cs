/*
 * Reports Game Center authentication, which is always false here. The first wait call marks the
 * state received and invokes onDone directly; later calls go through Dispatch, and every call
 * passes false.
 */
using FenbeVex.Utilities;

namespace FenbeVex.GameCenter
{
    public static class GameKitHelper
    {
        static bool _firstStateReceived;

        public static bool isAuthenticated
        {
            get { return false; }
        }
        
        public static void waitForFirstAuthentication(System.Action<bool> onDone)
        {
            if (_firstStateReceived)
            {
                onDone.Dispatch(isAuthenticated);
            }
            else
            {
                _firstStateReceived = true;
                onDone(isAuthenticated);
            }
        }

    }
}
