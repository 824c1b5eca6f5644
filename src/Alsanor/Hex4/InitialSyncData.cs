/*
 * Startup sync command that outlives Execute. It calls Retain, sets the language, requests the
 * notice list, and then, through InvokeS, registers a download-complete handler, starts the
 * hot-update check and starts the support service. When the download completes, it loads the
 * bundle config and waits on configService.isCompleted. It then dispatches refreshConfig, may show
 * a forced-update popup, refreshes mails, dispatches finishInitContext, calls Release, queues
 * ShowHome and applies audio preferences.
 */
using UnityEngine;
using System;
using strange.extensions.command.impl;
using Alsanor.UnitySDK;
using Alsanor.UnitySDK.Analytics;
using Alsanor.Environment;

using Alsanor.UnitySDK.Analytics.Serialization;

namespace Alsanor.Hex4
{
    public class InitialSyncData : Command
    {
        //---------------------------------
        // SIGNALS
        //---------------------------------
        [Inject]
        public AppContext.FinishInitContextSignal finishInitContext { get; set; }

        [Inject]
        public ISettings settings { get; set; }
        
        //---------------------------------
        // VARS
        //---------------------------------
        bool syncConfigSuccess = false;

		/// <summary>
		/// A copy of the injected signal, kept so the deferred callback dispatches the same
		/// instance.
		/// </summary>
		AppContext.FinishInitContextSignal finishInitContext_;

		[Inject]
		public ManagedViewEventSignal managedViewEvent{ get; set;} 

        [Inject]//刷新玩家相关信息
        public RefreshUserSignal refreshUser { get; set; }

        [Inject]
        public IConfigService configService { get; set; }

        [Inject]
        public RefreshFromConfigSignal refreshConfig { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }
		
        int initStep = 0;

        public override void Execute()
        {
            syncConfigSuccess = false;
            initStep = 0;

			this.finishInitContext_ = finishInitContext;

            // Keeps the command alive after Execute returns, since the real work finishes in
            // callbacks. The matching Release is in the config-loaded block.
            Retain ();

			calmefen.Localization.AutoSetCurrentLanuageWithLocalSave();

            ModelInstance.Instance.pitayaService.RequestNoticeList();

            calmefen.InvokeS.Run(() =>{
                var www = calmefen.HotUpdateImportInstance.GetWWW();

                EventManagerExtensionsClass.AddEvent<GameDataEventArgs.InitialSyncDataArg>(this, CallBackDownloadCompleted,true);

                // Builds the version folder from the app version, e.g. "1.2.3" becomes
                // "HotUpdate/1_2_3". That folder is joined to the resource URL.
                string path = "HotUpdate/" + BuildEnvironmentConfig.current.appVersion.Replace('.','_');
                www.CheckUpdate(calmefen.Base.FileHelper.ContactPath(ServiceConsts.GetResourceURL(),path));

                //打开客服系统
                GlobalGameFunction.InitZendeskService();
            },1);
        }
            
        /// <summary>
        /// Completion and error are checked separately. Only the completed path continues startup;
        /// an error is only logged.
        /// </summary>
        private void CallBackDownloadCompleted(object sender, calmefen.Base.BaseEventArg arg)
        {
            var www = calmefen.HotUpdateImportInstance.GetWWW();

            if (www.IsCompleted())
            {
                OnInitialSyncDataCompleted();
            }

            if (www.HasError())    
            {
                calmefen.Log.Error("check update version error: msg=" + www.GetLastError());
            }
        }
            
        void OnInitialSyncDataCompleted()
        {
            var www = calmefen.HotUpdateImportInstance.GetWWW();

            //拿到资源的版本，开始下载快速下载配置表
            Debug.Log("initialSyncData: downloag data completed ! will load bundle config");
            // Starts loading the bundle config; the block below runs only after
            // configService.isCompleted reports true.
            configService.LoadBundleConfig();

            calmefen.WaitFor.Run(() => { return configService.isCompleted();},() => { 
                Debug.Log("initialSysncData: load config completed !");

                //更新数据
                refreshConfig.Dispatch();

                // Confirming the popup opens the update URL and closing it quits the app. The
                // remaining startup steps are not held back by the popup.
                if (NeedForceUpdate())
                {
                    calmefen.UIManager.OpenUI<PopupMessageView_UGUI> (new UIViewArgs.OpenPopupMessageViewArg () {
                        viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Confirm,
                        content = "need_update_package",
                        onClickConfirmOKCallBack = ()=>{
                            Application.OpenURL(ModelInstance.Instance.settings.updateURL);
                        },
                        onCloseViewCallBack = ()=>{
                            Application.Quit();
                        }
                    });
                }

                //更新消息
                EventManagerExtensionsClass.InvokeEvent (this,new GameDataEventArgs.RefreshMailsDataArg());
            
                //开始主页面参数
				this.finishInitContext_.Dispatch();
                // The download and the config wait are done, so the retained command ends.
                Release();

                //显示主页面
                try{
                    // ShowHome is routed through Loom onto the main thread rather than run from
                    // this callback.
                    Loom.QueueOnMainThread(()=>
                        {
                            ShowHome();
                        },0.2f);

                    //初始化音频
                    IUser user = ModelInstance.Instance.user;
                    // If the user model is missing, this throws. The catch logs which of user or
                    // audioService was null.
                    audioService.SetUserPreferences(user.hasMusic,user.hasSound);
                }catch(System.Exception e){
                    bool is_user_null = ModelInstance.Instance.user == null ? true : false;
                    bool is_audio_null = audioService == null ? true : false;
                    UnityEngine.Debug.LogError("InitialSyncData user data or audio service null "+is_user_null+" "+is_audio_null+" "+e);
                }
            });
        }

        /// <summary>
        /// Outside the editor loader, this refreshes user data, starts the loading animation if a
        /// LoadingHandler object and component exist, and fires the ShowHome event. Under the
        /// editor loader it only closes the loading view.
        /// </summary>
        void ShowHome()
        {
            if(!EditorLoader.isActive){

                //刷新用户数据
                refreshUser.Dispatch (new ReturnValue<bool>());
                

                GameObject go = GameObject.FindGameObjectWithTag("LoadingHandler");
                if (null != go)
                {
                    LoadingHandler loading = go.GetComponent<LoadingHandler>();
                    
                    if (null != loading)
                    {
                        loading.PlayLoopAnimation();
                    }
                }

                //打开主页面,切换主页
                UIEventArgs.ShowHomeArg arg = new UIEventArgs.ShowHomeArg ();

                EventManagerExtensionsClass.InvokeEvent (this,arg);
            } else {
                calmefen.UIManager.CloseUI<LoadingView_UGUI> ();
            }
        }

        /// <summary>
        /// A forced update is needed when the running app version is below settings.minVersion.
        /// </summary>
        bool NeedForceUpdate()
        {
            var settings = ModelInstance.Instance.settings;

            return GlobalGameFunction.IsApplicationVersionLessThan(settings.minVersion);
        }
    }
}
