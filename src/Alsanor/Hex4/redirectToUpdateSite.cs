/*
 * Opens an update page. Production builds use settings.urlPlayStore and other build environments
 * use settings.urlHockeyAndroid. Nothing opens if the chosen URL is empty.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Alsanor.Hex4.UISettings;
using Alsanor.Environment;
using Alsanor.UnitySDK;

namespace Alsanor.Hex4{
	public class RedirectToUpdateSite : Command
	{

		[Inject]
		public ISettings settings { get; set; }

		public override void Execute ()
		{
			string url = string.Empty;
			if (BuildEnvironmentConfig.current.buildEnvironment == BuildEnvironmentTypeId.Production)
			{
				url = settings.urlPlayStore;
			}
			else
			{
                url = settings.urlHockeyAndroid;
			}

			if (url != string.Empty)
			{
				Application.OpenURL(url);
			}
		}
	}
}
