// Stand-in for the ByteDance.Union ad SDK's dislike-dialog callback types: the listener the game
// gives, and the Java proxy handed to the ad object, which passes the dialog's answers on to it.
// No ad is ever loaded, so nothing calls them here.
using UnityEngine;

namespace ByteDance.Union
{
    public interface IDislikeInteractionListener
    {
        void OnSelected(int position, string value);

        void OnCancel();
    }

    public sealed class DislikeInteractionCallback : AndroidJavaProxy
    {
        readonly IDislikeInteractionListener listener;

        public DislikeInteractionCallback(IDislikeInteractionListener listener)
            : base("com.bytedance.sdk.openadsdk.TTAdDislike$DislikeInteractionCallback")
        {
            this.listener = listener;
        }

        public void onSelected(int position, string value) { listener.OnSelected(position, value); }

        public void onCancel() { listener.OnCancel(); }
    }
}
