/*
 * Wraps an Android Java ad object and forwards dislike-dialog requests to it by Java method name,
 * with the object supplied through internal construction.
 */
using UnityEngine;

namespace ByteDance.Union
{  
    public sealed class AdDislike
    {
        private readonly AndroidJavaObject ad;
        internal AdDislike(AndroidJavaObject ad)
        {
            this.ad = ad;
        }

        public void ShowDislikeDialog()
        {
            ad.Call("showDislikeDialog");
        }

        public void SetDislikeInteractionCallback(IDislikeInteractionListener listener)
        {
            DislikeInteractionCallback callback = new DislikeInteractionCallback(listener);
            // The Java method receives the wrapper built from the listener, not the listener
            // itself.
            ad.Call("setDislikeInteractionCallback", callback);
        }
    }
}
