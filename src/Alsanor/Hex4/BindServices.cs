/*
 * Registers the app's scene-level services with the injection binder. Init first finds the one
 * object tagged "Services", and every bind step then reads a component from it through GetService.
 * Each step binds the component to its interface as a single value, and only when the assert call
 * returns true. Some bindings are marked CrossContext and the rest stay in this context's binder.
 * Missing services use AssertFatal for some and plain Assert for others.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Alsanor.Hex4;
using Pitaya.Services;

namespace Alsanor.Hex4
{
    public class BindServices : Command
    {
        /// <summary>
        /// Stays null unless Init finds exactly one tagged object. In that case GetService returns
        /// null for every type and every bind is skipped.
        /// </summary>
        private GameObject _services = null;

        public BindServices() : base()
        { 
        }

        public override void Execute()
        {
            // Must run before the bind calls, because each GetService reads _services.
            Init();
            BindPitayaService();
            BindUpdateService();
            BindLifeCycleService();
            BindConfigService();
            BindUserService();
            BindLocalizationService();
            BindNotificationService();
            BindAudioService();
            BindAchievementsService();
        }

        private void Init()
        {
            var servicesArray = GameObject.FindGameObjectsWithTag("Services");

            // Zero matches or two or more both leave _services null.
            if(Log.AssertFatal(servicesArray.Length == 1, "Could not find game object Services")) {
                _services = servicesArray[0];
            }
        }

        private void BindAchievementsService()
        {
            IAchievementsService service = GetService<AchievementsService>();

            if(Log.Assert(service != null, "Could not bind AchievementsService")) {
                // CrossContext makes this value resolvable from other Strange contexts as well as
                // this one.
                injectionBinder
                    .Bind<IAchievementsService>()
                    .ToValue(service)
                    .CrossContext();
            }
        }

        private void BindUpdateService()
        {
            ITickService service = GetService<TickService>();

            if(Log.AssertFatal(service != null, "Could not bind TickService")) {
                injectionBinder
                    .Bind<ITickService>()
                    .ToValue(service)
                    .CrossContext();
                Log.Info("INIT : BOUND TICK SERVICE");
            }
        }

        private void BindLifeCycleService()
        {
            ILifeCycleService service = GetService<LifeCycleService>();

            if(Log.AssertFatal(service != null, "Could not bind LifeCycleService")) {
                // No CrossContext here, so only this context's binder resolves ILifeCycleService.
                injectionBinder
                    .Bind<ILifeCycleService>()
                    .ToValue(service);
                Log.Info("INIT : BOUND LIFE CYCLE SERVICE");
            }
        }

        private void BindConfigService()
        {
            var service = GetService<ConfigService>();

            if(Log.AssertFatal(service != null, "Could not bind ConfigService")) {
                injectionBinder
                    .Bind<IConfigService>()
                    .ToValue(service);
                Log.Info("INIT : BOUND CONFIG SERVICE");
            }
        }

        private void BindUserService()
        {
            IUserDataService service = GetService<UserDataService>();

            if(Log.AssertFatal(service != null, "Could not bind UserDataService")) {
                injectionBinder
                    .Bind<IUserDataService>()
                    .ToValue(service);
                Log.Info("INIT : BOUND USER DATA SERVICE");
            }
        }

        private void BindLocalizationService()
        {
            ILocalizationService service = GetService<LocalizationService>();

            if(Log.AssertFatal(service != null, "Could not bind LocalizationService")) {
                injectionBinder
                    .Bind<ILocalizationService>()
                    .ToValue(service)
                    .CrossContext();
                Log.Info("INIT : BOUND LOCALIZATION SERVICE");
            }
        }

        private void BindNotificationService()
        {
            INotificationService service = GetService<NotificationService>();

            if(Log.AssertFatal(service != null, "Could not bind NotificationService")) {
                injectionBinder
                    .Bind<INotificationService>()
                    .ToValue(service);
                // The component was not built by the binder, so its [Inject] members are filled
                // here by hand. Only bindings made earlier in Execute exist at this point; Audio
                // and Achievements are bound later.
                injectionBinder.injector.Inject(service);
                Log.Info("INIT : BOUND NOTIFICATION SERVICE");                 
            }
        }

        private void BindAudioService()
        {
            IAudioService service = GetService<AudioService>();

            if(Log.Assert(service != null, "Could not bind AudioService")) {
                injectionBinder
                    .Bind<IAudioService>()
                    .ToValue(service)
                    .CrossContext();
                Log.Info("INIT : BOUND AUDIO SERVICE");
            }
        }
        private void BindPitayaService()
        {
            IPitayaService service = GetService<PitayaService>();

            if(Log.Assert(service != null, "Could not bind PitayaService")) {
                injectionBinder
                    .Bind<IPitayaService>()
                    .ToValue(service)
                    .CrossContext();
            }
        }

        /// <summary>
        /// T is the concrete component type, and callers store the result under its interface. The
        /// result is null when _services is unset or the object lacks that component.
        /// </summary>
        private T GetService<T>() where T : MonoBehaviour
        {
            if(Log.Assert(_services != null, "No services game object set")) {
                var result = _services.GetComponent<T>();
                Log.Assert(result != null, "Service component is null");
                return result;
            }

            return null;
        }
    }
}
