/*
 * Loads the saved user at startup and hands it to the Pitaya service along with the save signal.
 * Data read from disk is applied through UpdateLocal, and when nothing could be loaded the user
 * starts with 5 energy. Both initial-grant flags end up true before the handoff.
 */
namespace Alsanor.Hex4
{
    using Alsanor.Foundation.Json;
    using strange.extensions.command.impl;

    public class InitUser : Command
    {
        [Inject]
        public IUser user { get; set; }
        [Inject]
        public IUserDataService userDataService { get; set; }
        [Inject]
        public IEnergy energy { get; set; }
        [Inject]
        public Pitaya.Services.IPitayaService pitaya { get; set; }
        [Inject]
        public IActivityConfig activity { get; set; }
        [Inject]
        public SaveUserSignal saveUser { get; set; }
        [Inject]
        public ISettings settings { get; set; }

        public override void Execute()
        {
            injectionBinder.injector.Inject(ModelInstance.Instance);

            JSONNode savedData = null;
            try
            {
                savedData = userDataService.LoadFromDisk();
            }
            catch (System.Exception e)
            {
                // A read failure is only logged; savedData stays null, so the user gets the
                // fresh-start energy below.
                Log.Error("INIT USER : Load from disk failed", e.Message);
            }

            if (savedData != null)
            {
                try
                {
                    user.UpdateLocal(savedData);
                }
                catch (System.Exception)
                {
                    // Corrupt data is logged in serialized form and startup continues; energy is
                    // not set to 5 on this path.
                    Log.Error("INIT USER : Local user data corrupted", "savedData = " + JSON.Serialize(savedData, false, 1, ' '));
                }
            }
            else
            {
                user.energy = 5;
            }

            // After these two checks, both flags are true whatever the saved data held.
            if (!user.hasReceivedInitialCurrency)
            {
                user.hasReceivedInitialCurrency = true;
            }

            if (!user.hasReceivedInitialExtraEnergy)
            {
                user.hasReceivedInitialExtraEnergy = true;
            }

            pitaya.InitUserDataContext(user, saveUser);
        }
    }
}
