// Stand-in for Steamworks.NET's CallResult<T>: the answer to a call handle arrives on a later frame.
using Sdks.StandIn;

namespace Steamworks
{
    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate func;
        private SteamAPICall_t call = SteamAPICall_t.Invalid;

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        public CallResult(APIDispatchDelegate func = null)
        {
            this.func = func;
        }

        /// <summary>
        /// Waits for the call's answer; a later Set replaces the call waited for. The answer comes
        /// on a later frame; an answer of another type than T comes as default(T) with an IO failure.
        /// </summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
            {
                this.func = func;
            }
            call = hAPICall;
            if (hAPICall == SteamAPICall_t.Invalid)
            {
                return;
            }
            SdkFrames.Post(() => Deliver(hAPICall));
        }

        public bool IsActive()
        {
            return call != SteamAPICall_t.Invalid;
        }

        public void Cancel()
        {
            call = SteamAPICall_t.Invalid;
        }

        private void Deliver(SteamAPICall_t hAPICall)
        {
            if (call != hAPICall)
            {
                return;
            }
            call = SteamAPICall_t.Invalid;
            object answer = SteamStandIn.TakeAnswer(hAPICall);
            if (func == null)
            {
                return;
            }
            if (answer is T result)
            {
                func(result, false);
            }
            else
            {
                func(default(T), true);
            }
        }
    }
}
