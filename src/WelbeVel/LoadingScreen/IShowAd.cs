/*
 * Contract for an ad with preload and show calls, plus close and failure events.
 */
using System;

namespace WelbeVel.LoadingScreen
{
    public interface IShowAd
    {
        event Action OnCloseCallBack;
        event Action OnFailCallBack;

        void Show();
        void Preload();
        void ClearCloseCallBack();
        void ClearFailCallBack();
    }
}
