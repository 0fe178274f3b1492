/*
 * Shows a loading panel while the social system has a request pending. OnSendRequest turns the
 * panel on and starts an 8-second timeout, and OnRequestSent turns it off whether the request
 * succeeded or not.
 */
using System.Collections;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.SocialSystem;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

 namespace Hollywood.Views.SocialSystem
{
    public class SocialSystemLoadingView : UIView
    {
        
        [SerializeField]
        private GameObject loadingPanel;
        
        [Inject]
        private ISocialSystemModel socialSystemModel;
        
        public override void Init()
        {
            base.Init();
            
            // Uninit removes both subscriptions, and OnDestroy calls Uninit.
            socialSystemModel.OnRequestSent += OnRequestSentHandler;
            socialSystemModel.OnSendRequest += OnSendRequestHandler;
            
            loadingPanel.SetActive(false);
        }

        public override void Uninit()
        {
            base.Uninit();
            
            if (socialSystemModel != null)
            {
                socialSystemModel.OnRequestSent -= OnRequestSentHandler;
                socialSystemModel.OnSendRequest -= OnSendRequestHandler;
            }
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Uninit();
        }

        private void OnSendRequestHandler()
        {
            loadingPanel.SetActive(true);
            
            // Each request starts its own timeout coroutine, and none of them are stopped when a
            // result arrives.
            CoroutineExecutor.StartCoroutine(TimeOutLoadingPanel());
        }
        
        private void OnRequestSentHandler(bool success, bool cancelled)
        {
            loadingPanel.SetActive(false);
        }

        private IEnumerator TimeOutLoadingPanel()
        {
            yield return new WaitForSeconds(8f);
            
            // The panel is hidden at the timeout only if this view's object is active itself.
            // Otherwise the panel is left as it is.
            if (gameObject.activeSelf)
            {
                loadingPanel.SetActive(false);
            }
        }
    }
}
